// Stand-in for the CAD host's Tekla.Structures API: the plug-in dialog base, its bindings and units.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tekla.Structures.Dialog
{
    /// <summary>
    /// The base of plug-in dialogs. structuresExtender keeps which control is bound to which
    /// plug-in attribute.
    /// </summary>
    public class PluginFormBase : Form
    {
        protected StructuresExtender structuresExtender;

        public PluginFormBase()
        {
            structuresExtender = new StructuresExtender();
        }

        /// <summary>
        /// Flips Checked on every CheckBox registered with SetIsFilter(control, true).
        /// </summary>
        public void ToggleSelection()
        {
            foreach (Control control in structuresExtender.FilterControls())
            {
                var checkBox = control as CheckBox;
                if (checkBox != null)
                {
                    checkBox.Checked = !checkBox.Checked;
                }
            }
        }
    }

    /// <summary>
    /// Records, per control, the attribute name and type, the bound property and the filter flag.
    /// </summary>
    public class StructuresExtender : Component
    {
        private readonly Dictionary<Control, Binding> mBindings = new Dictionary<Control, Binding>();
        private readonly List<Control> mOrder = new List<Control>();

        public void SetAttributeName(Control control, string value)
        {
            BindingOf(control).AttributeName = value;
        }

        public void SetAttributeTypeName(Control control, string value)
        {
            BindingOf(control).AttributeTypeName = value;
        }

        public void SetBindPropertyName(Control control, string value)
        {
            BindingOf(control).BindPropertyName = value;
        }

        public void SetIsFilter(Control control, bool value)
        {
            BindingOf(control).IsFilter = value;
        }

        internal IEnumerable<Control> FilterControls()
        {
            foreach (Control control in mOrder)
            {
                if (mBindings[control].IsFilter)
                {
                    yield return control;
                }
            }
        }

        private Binding BindingOf(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Binding binding;
            if (!mBindings.TryGetValue(control, out binding))
            {
                binding = new Binding();
                mBindings.Add(control, binding);
                mOrder.Add(control);
            }
            return binding;
        }

        private sealed class Binding
        {
            internal string AttributeName;
            internal string AttributeTypeName;
            internal string BindPropertyName;
            internal bool IsFilter;
        }
    }

    public static class ProfileConversion
    {
        /// <summary>
        /// The stand-in works in metric units only, so the profile name is copied as it is.
        /// </summary>
        public static bool ConvertToCurrentUnits(string profileString, ref string convertedProfileString)
        {
            convertedProfileString = profileString;
            // The stub reports success for any input, including null or empty text. In the host,
            // the returned bool tells the caller whether the conversion worked.
            return true;
        }
    }
}

namespace Tekla.Structures.Dialog.UIControls
{
    /// <summary>
    /// The OK and Cancel buttons of a plug-in dialog (mOkButton, mCancelButton), right-aligned.
    /// </summary>
    public class OkCancel : UserControl
    {
        private readonly Button mOkButton;
        private readonly Button mCancelButton;

        public OkCancel()
        {
            mOkButton = new Button();
            mCancelButton = new Button();
            SuspendLayout();
            Size = new Size(300, 40);

            mOkButton.Name = "mOkButton";
            mOkButton.Text = "OK";
            mOkButton.Size = new Size(75, 23);
            mOkButton.Location = new Point(Width - 170, 8);
            mOkButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            mOkButton.TabIndex = 0;
            mOkButton.Click += (sender, e) => OnOkClicked(e);

            mCancelButton.Name = "mCancelButton";
            mCancelButton.Text = "Cancel";
            mCancelButton.Size = new Size(75, 23);
            mCancelButton.Location = new Point(Width - 90, 8);
            mCancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            mCancelButton.TabIndex = 1;
            mCancelButton.Click += (sender, e) => OnCancelClicked(e);

            Controls.Add(mOkButton);
            Controls.Add(mCancelButton);
            Name = "OkCancel";
            ResumeLayout(false);
        }

        public event EventHandler OkClicked;

        public event EventHandler CancelClicked;

        protected virtual void OnOkClicked(EventArgs e)
        {
            EventHandler handler = OkClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnCancelClicked(EventArgs e)
        {
            EventHandler handler = CancelClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
