namespace draralor
{
    using System.Text;
    using System.IO;

    /// <summary>
    /// MemoryStream with an associated <see cref="T:System.Text.Encoding"/>.
    /// </summary>
    internal class idvtn : MemoryStream
    {
        private Encoding encoding;
        /// <summary>
        /// Create a new memory stream with the encoding.
        /// </summary>
        /// <param name="encoding">The encoding to be used for conversion.<br/></param>
        public idvtn(Encoding encoding)
        {
            // The encoding is stored only; the stream's bytes are never converted by this class.
            this.encoding = encoding;
        }


        /// <summary>
        /// Gets or sets the <see cref="T:System.Text.Encoding">Encoding</see> to be used for conversion.
        /// </summary>
        public Encoding hgqjm
        {
            get { return encoding; }
            set { encoding = value; }
        }

    }
}
