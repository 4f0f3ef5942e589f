// Replacement for a library that cannot be had: the drawing and NC files attached to a review
// model (AC.Applications.StruWalker.Controls). A file's content is read when it is added, so the
// review file holds it even if the source file is deleted afterwards.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AC.Applications.StruWalker.Controls
{
    public class DrawingFile
    {
        internal DrawingFile(string filePath, byte[] content)
        {
            FilePath = filePath;
            Content = content;
        }

        /// <summary>
        /// The path the file was added from.
        /// </summary>
        public string FilePath { get; }

        public byte[] Content { get; }
    }

    public class DrawingsContainer
    {
        private readonly List<DrawingFile> mFiles = new List<DrawingFile>();

        public IList<DrawingFile> Files
        {
            get { return mFiles.AsReadOnly(); }
        }

        /// <summary>
        /// Adds the drawing file (reading its content) unless a file with the same path is already
        /// there; returns the entry.
        /// </summary>
        public DrawingFile GetOrAddDXFFile(string filePath)
        {
            var existing = mFiles.FirstOrDefault(file => string.Equals(file.FilePath, filePath, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                return existing;
            }
            var added = new DrawingFile(filePath, File.ReadAllBytes(filePath));
            mFiles.Add(added);
            return added;
        }

        internal void Add(DrawingFile file)
        {
            mFiles.Add(file);
        }
    }

    public class CamFile
    {
        internal CamFile(string folder, string fileName, byte[] content)
        {
            Folder = folder;
            FileName = fileName;
            Content = content;
        }

        public string Folder { get; }

        public string FileName { get; }

        public byte[] Content { get; }
    }

    public class CamFileContainer
    {
        private readonly List<CamFile> mFiles = new List<CamFile>();

        public IList<CamFile> Files
        {
            get { return mFiles.AsReadOnly(); }
        }

        /// <summary>
        /// Adds the NC file folder\fileName, reading its content. Duplicates are not removed.
        /// </summary>
        public void AddCamFile(string folder, string fileName)
        {
            mFiles.Add(new CamFile(folder, fileName, File.ReadAllBytes(Path.Combine(folder, fileName))));
        }

        internal void Add(CamFile file)
        {
            mFiles.Add(file);
        }
    }
}
