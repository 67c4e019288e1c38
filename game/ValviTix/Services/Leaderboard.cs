namespace ValviTix.Services
{
    /// <summary>
    /// One score row of a leaderboard, as the server sends it.
    /// </summary>
    public class Leaderboard
    {
        /// <summary>
        /// Parameterless constructor, so a serializer can create instances.
        /// </summary>
        public Leaderboard(){}

        /// <summary>
        /// GUID for leaderboard enty.
        /// </summary>        
        public string Id { get; set; }

        /// <summary>
        /// player id.
        /// </summary>        
        public string playerid { get; set; }

        /// <summary>
        /// game id.
        /// </summary>        
        public string gameid { get; set; }

        /// <summary>
        /// game session. 
        /// </summary>        
        public int gamesession { get; set; }

        /// <summary>
        /// name of leaderboard.
        /// </summary>        
        public string boardname { get; set; }

        /// <summary>
        /// score.
        /// </summary>        
        public int score { get; set; }

        /// <summary>
        /// score2.
        /// </summary>        
        public int score2 { get; set; }

        /// <summary>
        /// score3.
        /// </summary>        
        public int score3 { get; set; }

        /// <summary>
        /// last known latitude.
        /// </summary>        
        public float latitude { get; set; }

        /// <summary>
        /// last known longitude.
        /// </summary>        
        public float longitude { get; set; }

        /// <summary>
        /// Country id.
        /// </summary>  
        public int country { get; set; }
    }
}
