namespace ValviTix.Services
{
    /// <summary>
    /// Every property is private, so nothing outside this class can set or read a review's fields.
    /// </summary>
    public class PuzzleReview
    {
        public PuzzleReview(){}

        /// <summary>
        /// GUID for review
        /// </summary>        
        private string ReviewId { get; set; }

        /// <summary>
        /// GUID for puzzle
        /// </summary>        
        private string PuzzleId { get; set; }


        /// <summary>
        /// GUID for player
        /// </summary>        
        private string PlayerId { get; set; }

        /// <summary>
        /// one to 5
        /// </summary>        
        private string Stars { get; set; }

        /// <summary>
        /// comment.
        /// </summary>        
        private string Comment { get; set; }
    }
}
