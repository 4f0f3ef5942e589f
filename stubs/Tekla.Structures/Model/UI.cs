// Stand-in for the CAD host's Tekla.Structures API: picking, the model views and the UI selection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Tekla.Structures.Internal;

namespace Tekla.Structures.Model.UI
{
    public class Picker
    {
        public enum PickObjectEnum
        {
            PICK_ONE_OBJECT = 0
        }

        /// <summary>
        /// The stand-in "picks" the first selected object. With nothing selected (or no model) the
        /// pick counts as cancelled: ApplicationException.
        /// </summary>
        public ModelObject PickObject(PickObjectEnum type, string prompt)
        {
            ModelFile file = ModelFile.OpenCurrent();
            ModelObject picked = file == null ? null : file.CreateByIds(file.SelectedIds()).FirstOrDefault();
            if (picked == null)
            {
                throw new ApplicationException("User interrupt: nothing was picked (no selected object).");
            }
            return picked;
        }
    }

    /// <summary>
    /// A view of the model file (&lt;View Name="..."/&gt;).
    /// </summary>
    public class ModelView
    {
        internal ModelView(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class ModelViewEnumerator
    {
        private readonly List<ModelView> mViews;
        private int mIndex = -1;

        internal ModelViewEnumerator(List<ModelView> views)
        {
            mViews = views;
        }

        public ModelView Current
        {
            get { return mIndex >= 0 && mIndex < mViews.Count ? mViews[mIndex] : null; }
        }

        public bool MoveNext()
        {
            if (mIndex < mViews.Count)
            {
                mIndex++;
            }
            return mIndex < mViews.Count;
        }
    }

    public static class ViewHandler
    {
        /// <summary>
        /// The views listed in the model file.
        /// </summary>
        public static ModelViewEnumerator GetVisibleViews()
        {
            ModelFile file = ModelFile.OpenCurrent();
            var views = new List<ModelView>();
            if (file != null)
            {
                views.AddRange(file.Document.Root.Descendants("View").Select(e => new ModelView((string)e.Attribute("Name") ?? string.Empty)));
            }
            return new ModelViewEnumerator(views);
        }

        /// <summary>
        /// Prints "Redrawn: &lt;name&gt;".
        /// </summary>
        public static bool RedrawView(ModelView view)
        {
            if (view == null)
            {
                return false;
            }
            Console.WriteLine("Redrawn: " + view.Name);
            return true;
        }
    }

    public class ModelObjectSelector
    {
        /// <summary>
        /// Makes the given model objects the selection and saves it in the model file.
        /// </summary>
        public bool Select(ArrayList objects)
        {
            ModelFile file = ModelFile.OpenCurrent();
            if (file == null || objects == null)
            {
                return false;
            }
            file.ChangeSelection(objects.OfType<ModelObject>().Select(o => o.Identifier.ID));
            return true;
        }
    }
}
