namespace ValviTix.Services
{
    /// <summary>
    /// Every property is private and the class has no other members, so nothing outside the class
    /// can set or read an entry's fields.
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
        private string Id { get; set; }

        /// <summary>
        /// player id.
        /// </summary>        
        private string playerid { get; set; }

        /// <summary>
        /// game id.
        /// </summary>        
        private string gameid { get; set; }

        /// <summary>
        /// game session. 
        /// </summary>        
        private int gamesession { get; set; }

        /// <summary>
        /// name of leaderboard.
        /// </summary>        
        private string boardname { get; set; }

        /// <summary>
        /// score.
        /// </summary>        
        private int score { get; set; }

        /// <summary>
        /// score2.
        /// </summary>        
        private int score2 { get; set; }

        /// <summary>
        /// score3.
        /// </summary>        
        private int score3 { get; set; }

        /// <summary>
        /// last known latitude.
        /// </summary>        
        private float latitude { get; set; }

        /// <summary>
        /// last known longitude.
        /// </summary>        
        private float longitude { get; set; }

        /// <summary>
        /// Country id.
        /// </summary>  
        private int country { get; set; }
    }
}
