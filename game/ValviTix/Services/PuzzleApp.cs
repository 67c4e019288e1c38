namespace ValviTix.Services
{
    public class PuzzleApp
    {
        public PuzzleApp()
        {
        }

        /// <summary>
        /// Unique application id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the application
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Joins the fields with a comma, e.g. Id "a1" and Name "Blocks" give "a1,Blocks".
        /// </summary>
        public override string ToString()
        {
            return this.Id + "," + this.Name;
        }
    }

}
