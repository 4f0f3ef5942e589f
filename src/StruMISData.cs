using System;  
using System.Collections.Generic;
using System.Linq;

using Tekla.Structures.Plugins;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using System.Windows.Forms;

namespace BIMReview
{
    public class StruMISDataLogic
    {
        private StruMISDataForm mDataForm;

        public Form DataForm
        {
            get 
            {
                return this.mDataForm;
            }
        }

        /// <summary>
        /// Returns false when no model is connected, the connection check throws, or an
        /// ApplicationException escapes; otherwise true, even if the pick was not a part or
        /// assembly and no window opened.
        /// </summary>
        public bool DisplayStruMISData()
        {
            try
            {

                Model model;
                try
                {
                    model = new Model();
                    // Stops quietly with no message when the model is not connected; only an
                    // exception here is shown to the user.
                    if (model.GetConnectionStatus() == false) return false;  
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return false;
                }

                Picker picker = new Picker();
                // The pick blocks until the user selects or cancels; a cancelled pick surfaces as
                // an ApplicationException, caught below as a false return.
                ModelObject modelobj = picker.PickObject(Picker.PickObjectEnum.PICK_ONE_OBJECT, "Please pick a part or assembly to view it's StruMIS data");

                if (modelobj is Assembly || modelobj is Part)
                {
                    // Each run replaces the stored form, so DataForm refers only to the latest
                    // window.
                    this.mDataForm = new StruMISDataForm(modelobj, model);                    
                    this.mDataForm.Show();
                }

                return true;

            }
            catch (ApplicationException)
            {
                return false;
            }
        }


    }

    #region StruMISData

    //this is the plugin class, as it inherits from the PluginBase class
    [InputObjectDependency(PluginBase.InputObjectDependency.DEPENDENT)]
    [Plugin("StruMISData")]

    public class StruMISDataPlugin : PluginBase  
    {
        //is called when the plugin is set to run. Should return a List object containing the input that is expected by the plugin        
        public override List<InputDefinition> DefineInput()
        {
            // No input is asked for up front; the object is picked interactively in Run.
            List<InputDefinition> empty_list = new List<InputDefinition>();
            return empty_list;
        }

        //Returning true/false should indicate whether to continue or not for the plugin
        public override bool Run(List<InputDefinition> Input)
        {
            StruMISDataLogic logic = new StruMISDataLogic();
            return logic.DisplayStruMISData();
        }
    }


  #endregion

}
