// Stand-in for the CAD host's Tekla.Structures API: the open model, its selectors and work planes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Internal;

namespace Tekla.Structures.Model
{
    /// <summary>
    /// The model in the folder named by the TEKLA_MODEL environment variable (file model.xml).
    /// Each new Model reads the file as it is now.
    /// </summary>
    public class Model
    {
        private readonly string mFolder;
        private readonly ModelFile mFile;

        public Model()
        {
            mFolder = ModelFile.FolderFromEnvironment();
            mFile = ModelFile.Open(mFolder);
        }

        public bool GetConnectionStatus()
        {
            return mFile != null;
        }

        public ModelInfo GetInfo()
        {
            return new ModelInfo(mFolder ?? string.Empty);
        }

        /// <summary>
        /// TRUE/FALSE (or 1/0, YES/NO) options; false when the option is missing or not a truth
        /// value.
        /// </summary>
        public bool GetAdvancedOption(string name, ref bool value)
        {
            string text = mFile == null ? null : mFile.GetOption(name);
            bool parsed;
            if (text == null || !Values.TryParseBool(text, out parsed))
            {
                return false;
            }
            value = parsed;
            return true;
        }

        public bool GetAdvancedOption(string name, ref string value)
        {
            string text = mFile == null ? null : mFile.GetOption(name);
            if (text == null)
            {
                return false;
            }
            value = text;
            return true;
        }

        public ModelObjectSelector GetModelObjectSelector()
        {
            return new ModelObjectSelector(mFile);
        }

        /// <summary>
        /// One handler per model folder, shared by every Model of that folder.
        /// </summary>
        public WorkPlaneHandler GetWorkPlaneHandler()
        {
            return WorkPlaneHandler.ForFolder(mFolder ?? string.Empty);
        }

        /// <summary>
        /// The object with that ID (a scenario gives a HierarchicObject); null when there is none.
        /// </summary>
        public ModelObject SelectModelObject(Identifier identifier)
        {
            if (mFile == null || identifier == null)
            {
                return null;
            }
            return mFile.CreateById(identifier.ID);
        }

        /// <summary>
        /// An Identifier with ID 0 when no object has the GUID.
        /// </summary>
        public Identifier GetIdentifierByGUID(string guid)
        {
            var element = mFile == null ? null : mFile.FindByGuid(guid);
            return new Identifier(element == null ? 0 : Values.Int(element, "Id", 0));
        }

        /// <summary>
        /// An empty string when no object has the ID.
        /// </summary>
        public string GetGUIDByIdentifier(Identifier identifier)
        {
            var element = mFile == null || identifier == null ? null : mFile.FindById(identifier.ID);
            return element == null ? string.Empty : ModelFile.GuidOf(element);
        }
    }

    public class ModelInfo
    {
        internal ModelInfo(string folder)
        {
            ModelPath = folder;
            ModelName = folder.Length == 0 ? string.Empty : Path.GetFileName(folder);
        }

        /// <summary>
        /// The model folder's full path, without a trailing separator.
        /// </summary>
        public string ModelPath { get; private set; }

        /// <summary>
        /// The model folder's name.
        /// </summary>
        public string ModelName { get; private set; }
    }

    public class ModelObjectSelector
    {
        private readonly ModelFile mFile;

        internal ModelObjectSelector(ModelFile file)
        {
            mFile = file;
        }

        /// <summary>
        /// Every object, in this order: parts, assemblies, bolt groups, welds, grids, grid planes,
        /// tasks, task dependencies, reinforcement (each kind in file order).
        /// </summary>
        public ModelObjectEnumerator GetAllObjects()
        {
            return new ModelObjectEnumerator(mFile == null ? new List<ModelObject>() : mFile.AllObjects());
        }

        /// <summary>
        /// The objects listed in &lt;Selection Ids="..."/&gt;, in that order.
        /// </summary>
        public ModelObjectEnumerator GetSelectedObjects()
        {
            return new ModelObjectEnumerator(mFile == null ? new List<ModelObject>() : mFile.CreateByIds(mFile.SelectedIds()));
        }
    }

    public class ModelObjectEnumerator : IEnumerable
    {
        private readonly List<ModelObject> mObjects;
        private int mIndex = -1;

        internal ModelObjectEnumerator(List<ModelObject> objects)
        {
            mObjects = objects;
        }

        public ModelObject Current
        {
            get { return mIndex >= 0 && mIndex < mObjects.Count ? mObjects[mIndex] : null; }
        }

        public bool MoveNext()
        {
            if (mIndex < mObjects.Count)
            {
                mIndex++;
            }
            return mIndex < mObjects.Count;
        }

        public int GetSize()
        {
            return mObjects.Count;
        }

        /// <summary>
        /// A fresh pass over all the objects, independent of MoveNext.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return mObjects.GetEnumerator();
        }
    }

    /// <summary>
    /// The current work plane of one model folder. It starts as the global plane.
    /// </summary>
    public class WorkPlaneHandler
    {
        private static readonly Dictionary<string, WorkPlaneHandler> Handlers = new Dictionary<string, WorkPlaneHandler>();

        private TransformationPlane mCurrent = new TransformationPlane();

        private WorkPlaneHandler()
        {
        }

        internal static WorkPlaneHandler ForFolder(string folder)
        {
            lock (Handlers)
            {
                WorkPlaneHandler handler;
                if (!Handlers.TryGetValue(folder, out handler))
                {
                    handler = new WorkPlaneHandler();
                    Handlers.Add(folder, handler);
                }
                return handler;
            }
        }

        public TransformationPlane GetCurrentTransformationPlane()
        {
            return mCurrent;
        }

        public bool SetCurrentTransformationPlane(TransformationPlane plane)
        {
            if (plane == null)
            {
                return false;
            }
            mCurrent = plane;
            return true;
        }
    }

    /// <summary>
    /// A work plane: a coordinate system kept in global coordinates. Its axes are made
    /// orthonormal (X along AxisX, Y the part of AxisY perpendicular to it, Z = X × Y).
    /// </summary>
    public class TransformationPlane
    {
        private readonly Frame mFrame;

        /// <summary>
        /// The global plane.
        /// </summary>
        public TransformationPlane()
        {
            mFrame = Frame.Global;
        }

        /// <summary>
        /// The coordinate system is read in the work plane current when the plane is made, as an
        /// object's GetCoordinateSystem gives it.
        /// </summary>
        public TransformationPlane(CoordinateSystem coordinateSystem)
        {
            string folder = ModelFile.FolderFromEnvironment();
            Frame current = folder == null ? Frame.Global : WorkPlaneHandler.ForFolder(folder).GetCurrentTransformationPlane().mFrame;
            Point origin = current.ToGlobal(coordinateSystem.Origin.X, coordinateSystem.Origin.Y, coordinateSystem.Origin.Z);
            mFrame = new Frame(origin, DirectionToGlobal(current, coordinateSystem.AxisX), DirectionToGlobal(current, coordinateSystem.AxisY));
        }

        private static Vector DirectionToGlobal(Frame frame, Vector local)
        {
            return new Vector(frame.ToGlobal(local.X, local.Y, local.Z) - frame.Origin);
        }

        internal Point ToLocal(Point global)
        {
            return mFrame.ToLocal(global);
        }

        internal Vector DirectionToLocal(Vector global)
        {
            return mFrame.DirectionToLocal(global);
        }

        internal CoordinateSystem ToLocal(Frame frame)
        {
            return new CoordinateSystem(ToLocal(frame.Origin), DirectionToLocal(frame.X), DirectionToLocal(frame.Y));
        }
    }

    public class Phase
    {
        public int PhaseNumber { get; set; }

        public string PhaseName { get; set; }
    }

    public class Profile
    {
        public string ProfileString { get; set; }
    }

    /// <summary>
    /// A grid plane's position: Origin and two axes (AxisX keeps the length given in the file).
    /// </summary>
    public class Plane
    {
        public Point Origin { get; set; }

        public Vector AxisX { get; set; }

        public Vector AxisY { get; set; }
    }
}
