namespace ValviTix.Services
{
    using System;

    /// <summary>
    /// Puzzle pack record. Per its comment, the service computes DifficultyRatingAverage as total
    /// over count, e.g. 14.0 over 4 voters gives 3.5. Likes and LastLike track popularity.
    /// </summary>
    public class PuzzlePack
    {
        public PuzzlePack()
        {
        }

        /// <summary>
        /// PK of the resource
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Application that this puzzle pack doesbelongs to.
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// Name of the puzzle pack
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of the puzzle pack
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Name of Author
        /// </summary>
        public string AuthorId { get; set; }

        /// <summary>
        /// Amount of Likes
        /// </summary>
        public int Likes { get; set; }

        /// <summary>
        /// Last Date someone Liked this pack
        /// </summary>
        public DateTime LastLike { get; set; }

        /// <summary>
        /// Author will get an email alerting how popular their puzzle is
        /// </summary>
        public bool NotifyAutherWhenLiked { get; set; }

        /// <summary>
        /// Total point of Difficulty
        /// </summary>
        public double DifficultyRatingTotal { get; set; }

        /// <summary>
        /// The total amount of people that rated the difficultt of this puzzle pack
        /// </summary>
        public int DifficultyRatingCount { get; set; }

        /// <summary>
        /// Average difficult for this puzzle pack
        /// Note: This property will be calculated by WS as a result of DifficultyRatingTotal / DifficultyRatingCount
        /// </summary>
        public double DifficultyRatingAverage { get; set; }
    }

    /// <summary>
    /// Link row between a pack and a puzzle. A pack holding n puzzles maps to n rows.
    /// </summary>
    public class PuzzlePackPuzzles
    {
        public PuzzlePackPuzzles()
        {
        }

        /// <summary>
        /// FK: Id of the puzzle pack
        /// </summary>
        public string PackId { get; set; }

        /// <summary>
        /// FK: Id of the puzzle
        /// </summary>
        public int PuzzleId { get; set; }
    }
}
