namespace TorleLin.HostContract.Media
{
    /// <summary>
    /// A radio station of a <see cref="RadioGenre"/>.
    /// </summary>
    public sealed class Radio
    {
        /// <summary>
        /// The default entry every genre starts with.
        /// </summary>
        public static readonly Radio EmptyRadio = new Radio();

        public string Title { get; set; }
        public string RadioId { get; set; }
        public RadioSource Source { get; set; }
        public string BitRate { get; set; }
        public string Genre { get; set; }
        public int Rating { get; set; }
        public string Description { get; set; }
        public string PictureUrl { get; set; }
        public string SiteUrl { get; set; }
        public string StreamUrl { get; set; }
        public string Country { get; set; }
        public string Language { get; set; }
        public int Priority { get; set; }
    }
}
