namespace ValviTix.Services
{
    using System;
    using System.Linq;

    /// <summary>
    /// Puzzle record exchanged with the service. Per their comments, containername and resourcename
    /// together form the storage key, and difficultyratingtotal and difficultyratingcount hold the
    /// rating sum and the number of voters. Any DateTime left unset by deserialization stays at
    /// DateTime.MinValue, and strings stay null.
    /// </summary>
    public class PuzzleData
    {
        /// <summary>
        /// Parameterless constructor, so JSON deserialization can create the object before filling
        /// its properties.
        /// </summary>
        public PuzzleData()
        {
        }

        /// <summary>
        /// Unique Id from DB
        /// </summary>
        public string Id { get; set; }

        public int shortid { get; set; }

        /// <summary>
        /// Application that this puzzle belongs to.
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// App version required.
        /// </summary>
        public double MinAppVersion { get; set; }

        /// <summary>
        /// User that created this puzzle
        /// </summary>
        public string AuthorId { get; set; }

        /// <summary>
        /// User that created this puzzle
        /// </summary>
        public string AuthorName { get; set; }

        /// <summary>
        /// Flag to indicate if this should not show in string puzzles list
        /// </summary>
        public bool Private { get; set; }

        /// <summary>
        /// True if this puzzle is deleted
        /// </summary>
        public bool Deleted { get; set; }

        public bool moderated { get; set; }

        /// <summary>
        /// Date the puzzle was deleted.
        /// </summary>
        public DateTime deletedate { get; set; }

        /// <summary>
        /// Date the puzzle was created.
        /// </summary>
        public DateTime createdate { get; set; }

        /// <summary>
        /// Date the puzzle was last modified.
        /// </summary>
        public DateTime updatedate { get; set; }

        /// <summary>
        /// Negative review
        /// </summary>
        public int negativereviewtotal { get; set; }

        /// <summary>
        /// The puzzle is banned.
        /// </summary>
        public bool Banned { get; set; }

        /// <summary>
        /// Reason for banned.
        /// </summary>
        public string BanReason { get; set; }

        /// <summary>
        /// Plackbox file contents
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Total Amount of Likes
        /// </summary>
        public int Likes { get; set; }

        /// <summary>
        /// Last Date the puzzle was Liked
        /// </summary>
        public DateTime LastLike { get; set; }

        /// <summary>
        /// notifyauthorwhenliked
        /// </summary>
        public bool notifyauthorwhenliked { get; set; }

        /// <summary>
        /// Total voting point
        /// </summary>
        public double difficultyratingtotal { get; set; }

        /// <summary>
        /// total voter
        /// </summary>
        public int difficultyratingcount { get; set; }

        /// <summary>
        /// average difficulty
        /// </summary>
        public double difficultyratingaverage { get; set; }

        /// <summary>
        /// Total of all downloads
        /// </summary>
        public int downloadcount { get; set; }

        /// <summary>
        /// Storage container name.
        /// containername and resourcename make up the unique key of the item.
        /// </summary>
        public string containername { get; set; }

        /// <summary>
        /// Storage resource name.
        /// containername and resourcename make up the unique key of the item.
        /// </summary>
        public string resourcename { get; set; }

        /// <summary>
        /// Shared access signature query string.
        /// </summary>
        public string sasquerystring { get; set; }

        /// <summary>
        /// Uri of the puzzle image.
        /// </summary>
        public string imageuri { get; set; }
    }
}
