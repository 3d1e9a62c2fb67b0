namespace PdfEdit.Drawing
{
    /// <summary>
    /// Specifies how different clipping regions can be combined.
    /// </summary>
    public enum XCombineMode
    {
        /// <summary>
        /// The second region replaces the first region.
        /// </summary>
        Replace,

        /// <summary>
        /// 	The result of color filling is the intersection of the two regions.
        /// </summary>
        Intersect,

        /// <summary>
        /// 	The result of color filling is the union of the two regions.
        /// </summary>
        Union,

        /// <summary>
        /// 	The result of color filling is the union minus the intersection of the two regions.
        /// </summary>
        Xor,

        /// <summary>
        /// 	The result of color filling is the part of the first region that doesn't overlap with the second region.
        /// </summary>
        Exclude,

        /// <summary>
        /// 	The result of color filling is the part of the second region that lies outside the first region.
        /// </summary>
        Complement
    }
}
