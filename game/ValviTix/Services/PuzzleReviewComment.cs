/*
 * Holds parent, review and player ids plus comment text, all as private string properties.
 */
namespace ValviTix.Services
{
    public class PuzzleReviewComment
    {
        public PuzzleReviewComment(){}

        private string ParentId { get; set; }

        private string ReviewId { get; set; }

        private string PlayerId { get; set; }

        private string Comment { get; set; }
    }
}
