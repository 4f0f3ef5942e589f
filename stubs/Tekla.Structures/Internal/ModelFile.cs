// Stand-in for the CAD host's Tekla.Structures API: the open model, read from <TEKLA_MODEL>/model.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Tekla.Structures.Model;

namespace Tekla.Structures.Internal
{
    /// <summary>
    /// One reading of model.xml. Changes go to this copy and, at once, to the file on disk (read
    /// again first, so changes made meanwhile by another Model or process are kept).
    /// </summary>
    internal sealed class ModelFile
    {
        internal const string FileName = "model.xml";
        internal const string EnvironmentVariable = "TEKLA_MODEL";

        /// <summary>
        /// The object kinds GetAllObjects returns, in this order (each kind in file order).
        /// </summary>
        internal static readonly string[] ObjectKinds =
        {
            "Beam|ContourPlate", "Assembly", "BoltGroup", "Weld", "Grid", "GridPlane", "Task", "TaskDependency", "Reinforcement"
        };

        private static readonly HashSet<string> IdentifiedKinds = new HashSet<string>
        {
            "Beam", "ContourPlate", "Assembly", "BoltGroup", "Weld", "Grid", "GridPlane", "Task", "TaskDependency", "Reinforcement", "Scenario"
        };

        private static readonly object FileLock = new object();

        private readonly Dictionary<int, XElement> mById = new Dictionary<int, XElement>();

        private ModelFile(string folder, XDocument document)
        {
            Folder = folder;
            Document = document;
            foreach (XElement element in document.Root.Descendants().Where(e => IdentifiedKinds.Contains(e.Name.LocalName)))
            {
                int id = Values.Int(element, "Id", 0);
                if (id == 0)
                {
                    throw new FormatException(string.Format("<{0}> in {1} has no Id", element.Name.LocalName, FilePath));
                }
                if (!mById.ContainsKey(id))
                {
                    mById.Add(id, element);
                }
            }
        }

        internal string Folder { get; private set; }

        internal XDocument Document { get; private set; }

        internal string FilePath
        {
            get { return Path.Combine(Folder, FileName); }
        }

        /// <summary>
        /// The full path of the folder named by TEKLA_MODEL, or null when the variable is not set.
        /// </summary>
        internal static string FolderFromEnvironment()
        {
            // The model is read from model.xml in the folder named by TEKLA_MODEL. The Model class
            // in Tekla Structures instead connects to a running Tekla Structures instance.
            string folder = Environment.GetEnvironmentVariable(EnvironmentVariable);
            if (string.IsNullOrWhiteSpace(folder))
            {
                return null;
            }
            return Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Reads the model in the folder; null when there is no folder or no model file.
        /// </summary>
        internal static ModelFile Open(string folder)
        {
            if (folder == null || !File.Exists(Path.Combine(folder, FileName)))
            {
                return null;
            }
            lock (FileLock)
            {
                return new ModelFile(folder, XDocument.Load(Path.Combine(folder, FileName)));
            }
        }

        internal static ModelFile OpenCurrent()
        {
            return Open(FolderFromEnvironment());
        }

        internal TransformationPlane CurrentPlane
        {
            get { return WorkPlaneHandler.ForFolder(Folder).GetCurrentTransformationPlane(); }
        }

        internal XElement FindById(int id)
        {
            XElement element;
            return mById.TryGetValue(id, out element) ? element : null;
        }

        internal IEnumerable<XElement> Elements(string kinds)
        {
            var names = new HashSet<string>(kinds.Split('|'));
            return Document.Root.Descendants().Where(e => names.Contains(e.Name.LocalName));
        }

        internal string GetOption(string name)
        {
            XElement option = Document.Root.Descendants("Option").FirstOrDefault(e => (string)e.Attribute("Name") == name);
            return option == null ? null : (string)option.Attribute("Value") ?? option.Value;
        }

        /// <summary>
        /// The GUID from the file; an object without one gets 00000000-0000-0000-0000-&lt;id, 12
        /// digits&gt;.
        /// </summary>
        internal static string GuidOf(XElement element)
        {
            string guid = Values.Text(element, "Guid");
            if (!string.IsNullOrWhiteSpace(guid))
            {
                return guid.Trim();
            }
            return "00000000-0000-0000-0000-" + Values.Int(element, "Id", 0).ToString("D12");
        }

        internal XElement FindByGuid(string guid)
        {
            if (string.IsNullOrWhiteSpace(guid))
            {
                return null;
            }
            guid = guid.Trim();
            return mById.Values.FirstOrDefault(e => string.Equals(GuidOf(e), guid, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A new object for the element, giving coordinates in the current work plane.
        /// </summary>
        internal ModelObject Create(XElement element)
        {
            if (element == null)
            {
                return null;
            }
            ModelObject modelObject;
            switch (element.Name.LocalName)
            {
                case "Beam": modelObject = new Beam(); break;
                case "ContourPlate": modelObject = new ContourPlate(); break;
                case "Assembly": modelObject = new Assembly(); break;
                case "BoltGroup": modelObject = new BoltGroup(); break;
                case "Weld": modelObject = new BaseWeld(); break;
                case "Grid": modelObject = new Grid(); break;
                case "GridPlane": modelObject = new GridPlane(); break;
                case "Task": modelObject = new Task(); break;
                case "TaskDependency": modelObject = new TaskDependency(); break;
                case "Reinforcement": modelObject = new Reinforcement(); break;
                case "Scenario": modelObject = new HierarchicObject(); break;
                default: return null;
            }
            modelObject.Attach(this, element);
            return modelObject;
        }

        internal ModelObject CreateById(int id)
        {
            return Create(FindById(id));
        }

        internal List<ModelObject> CreateAll(IEnumerable<XElement> elements)
        {
            return elements.Select(Create).Where(o => o != null).ToList();
        }

        internal List<ModelObject> CreateByIds(IEnumerable<int> ids)
        {
            return CreateAll(ids.Select(FindById).Where(e => e != null));
        }

        internal List<ModelObject> AllObjects()
        {
            var objects = new List<ModelObject>();
            foreach (string kinds in ObjectKinds)
            {
                objects.AddRange(CreateAll(Elements(kinds)));
            }
            return objects;
        }

        internal List<int> SelectedIds()
        {
            XElement selection = Document.Root.Element("Selection");
            return selection == null ? new List<int>() : Values.Ids(selection, "Ids");
        }

        /// <summary>
        /// Applies a change to an object (found by Id) here and in the file, and saves the file.
        /// </summary>
        internal void Change(XElement element, Action<XElement> change)
        {
            int id = Values.Int(element, "Id", 0);
            Save(document => document.Root.Descendants(element.Name).FirstOrDefault(e => Values.Int(e, "Id", 0) == id), change);
        }

        internal void ChangeSelection(IEnumerable<int> ids)
        {
            string text = string.Join(" ", ids.Select(Values.Format));
            Save(
                document =>
                {
                    XElement selection = document.Root.Element("Selection");
                    if (selection == null)
                    {
                        selection = new XElement("Selection");
                        document.Root.Add(selection);
                    }
                    return selection;
                },
                selection => selection.SetAttributeValue("Ids", text));
        }

        private void Save(Func<XDocument, XElement> locate, Action<XElement> change)
        {
            XElement here = locate(Document);
            if (here != null)
            {
                change(here);
            }
            lock (FileLock)
            {
                XDocument onDisk = File.Exists(FilePath) ? XDocument.Load(FilePath) : new XDocument(Document);
                XElement there = locate(onDisk);
                if (there != null)
                {
                    change(there);
                    onDisk.Save(FilePath);
                }
            }
        }
    }
}
