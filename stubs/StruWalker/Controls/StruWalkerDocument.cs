// Replacement for a library that cannot be had: a BIM-Review document
// (AC.Applications.StruWalker.Controls.StruWalkerDocument): display settings and models, saved to
// and loaded from a .bswx file (XML).
using System.Collections.Generic;
using System.Drawing;
using AC.Shared.Utility;

namespace AC.Applications.StruWalker.Controls
{
    public class StruWalkerDocument
    {
        public enum FileFormat
        {
            Uncompressed
        }

        /// <summary>
        /// The file version written when none is given: 14 ("V8"); 4 is "V6".
        /// </summary>
        internal const byte DefaultFileVersion = 14;

        private readonly List<StruWalkerModel> mModels = new List<StruWalkerModel>();

        public StruWalkerDocument()
            : this(DefaultFileVersion)
        {
        }

        public StruWalkerDocument(byte fileVersion)
        {
            FileVersion = fileVersion;
            Units = UnitsOfMeasurement.Metric;
        }

        public byte FileVersion { get; }

        public string ModelID { get; set; }

        public Color AmbientColor { get; set; }

        public Color GridColor { get; set; }

        public bool DisplayGrid { get; set; }

        public UnitsOfMeasurement Units { get; set; }

        public IList<StruWalkerModel> Models
        {
            get { return mModels.AsReadOnly(); }
        }

        public void AddModel(StruWalkerModel model)
        {
            if (model != null)
            {
                mModels.Add(model);
            }
        }

        /// <summary>
        /// Writes the whole document to <paramref name="path"/> as XML, replacing the file.
        /// </summary>
        public void SerializeToFile(string path, FileFormat format, AdditionalSerialisedData additionalData)
        {
            ReviewFileXml.Write(this, path, format);
        }

        /// <summary>
        /// Reads a document written by SerializeToFile. Throws when the file cannot be read or is
        /// not a review file.
        /// </summary>
        public static StruWalkerDocument DeserializeFromFile(string path, AdditionalSerialisedData additionalData)
        {
            return ReviewFileXml.Read(path);
        }
    }
}
