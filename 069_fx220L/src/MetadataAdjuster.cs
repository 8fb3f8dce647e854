namespace fx220L
{
	/// Class that adjusts the MetadataProvider
	internal class MetadataAdjuster : MetadataAdjusterBase
    {
        /// registers the SiteId column for the drives table.
        public override void hG()
        {
            // Adds SiteId to the drives table, the column named in the parent reference.
            base.n.p("drives", new string[] { "SiteId" });
		}
	}
}
