/*
 * Imports attribute data from a BIMReview (.bswx) file into the open Tekla Structures model.
 * ImportStruWalkerData deserializes the file while an assembly-resolve handler searches the plugin
 * folder for dependencies. Only when Tekla is connected and the document's first model comes from
 * GlobalStructures does it pass that model to ProcessStruWalkerModel. That method indexes entities
 * and assemblies by their GUID attribute, keeps the attribute definitions whose key starts with
 * EUA, and calls an ApplyAttributes overload for each indexed object. Each overload finds the
 * Tekla object with the same GUID and writes user properties and phase data, while one progress
 * form advances throughout and closes before the result message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using AC.Applications.StruWalker.Controls;
using AC.Shared.Utility;

namespace BIMReview
{
    internal class BIMReviewImport
    {
        #region Fields
        /// <summary>
        /// Shared by every ApplyAttributes call. When its UserAttributes list is empty, per-object
        /// user attribute extraction is skipped entirely.
        /// </summary>
        private UserAttributeLogic mUserAttributeLogic = new UserAttributeLogic();
        #endregion

        #region Constructor
        public BIMReviewImport()
        {
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Interactive entry point: asks for one file and runs the same import path the plugin
        /// uses. Cancelling the dialog does nothing.
        /// </summary>
        internal void ImportStruWalkerFile()
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "BIMReview file (*.bswx)|*.bswx";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    ImportStruWalkerData(openFileDialog.FileName);
                }
            }
        }

        private void LoadAssembly(string assemblyFolder, string assemblyName)
        {
            var path = Path.Combine(assemblyFolder, assemblyName);
            System.Reflection.Assembly.LoadFile(path);

            var allAssemblies = new List<System.Reflection.Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var assemblyToLoad = allAssemblies.Where(assembly => assembly.GetName().Name == Path.GetFileNameWithoutExtension(assemblyName)).FirstOrDefault();
            if (assemblyToLoad == null)
            {
                byte[] data = null;
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    data = new byte[fs.Length];
                    fs.Read(data, 0, data.Length);
                    fs.Close();
                }
                if (data != null)
                {
                    var loadedAssembly = AppDomain.CurrentDomain.Load(data);
                    if (loadedAssembly != null)
                        Console.Write("Success");
                }
            }
        }

        /// <summary>
        /// Deserialization exceptions are not caught here and propagate to the caller, for example
        /// the plugin's Run. Exceptions raised while writing to the Tekla model are caught below
        /// and shown as an import-failed message.
        /// </summary>
        internal void ImportStruWalkerData(String importFilePath)
        {
            var struWalkerDocument = new StruWalkerDocument();
            // The handler is detached also when deserialization throws.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            try
            {
                // The resolve handler is attached only for this call, so dependencies of the
                // serialized types can be found next to the plugin during deserialization.
                struWalkerDocument = StruWalkerDocument.DeserializeFromFile(importFilePath, null);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }

            // If Tekla is not connected, the document has no models, or the first model has
            // another source, the progress form is shown and disposed without any message.
            if (struWalkerDocument != null)
            {
                using (var progressForm = new ProgressForm("Importing attribute data from BIMReview model, please wait"))
                {
                    var process = Process.GetCurrentProcess();

                    // Parents the progress window to the host application's main window so it
                    // stays on top of it.
                    var ownerControl = Control.FromHandle(process.MainWindowHandle);
                    progressForm.Show(ownerControl);

                    var teklaModel = new Tekla.Structures.Model.Model();
                    // Only Models[0] is imported; any further models in the document are ignored.
                    if (teklaModel.GetConnectionStatus() && struWalkerDocument.Models.Count > 0 &&
                            (struWalkerDocument.Models[0]).Source == StruWalkerModel.ModelSource.GlobalStructures)
                    {
                        try
                        {
                            // Initial jump of 4 before the per-item increments;
                            // ProcessStruWalkerModel keeps its own increments below 95, so the
                            // total stays under 99.
                            progressForm.UpdateProgress(4);
                            ProcessStruWalkerModel(struWalkerDocument.Models[0], teklaModel, progressForm);
                            progressForm.Close();
                            MessageBox.Show(BIMReviewStrings.ImportCompleteCaption);
                        }
                        catch (Exception ex)
                        {
                            // The form is closed before the message box in both branches, so the
                            // dialog is not hidden behind a still-open progress window.
                            progressForm.Close();
                            MessageBox.Show(String.Format("{0} : {1}", BIMReviewStrings.ImportFailedCaption, ex.Message));
                        }
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Runs four passes in order: index entities, index assemblies, collect EUA definitions,
        /// then apply attributes. The maps must be complete before applying, because
        /// ApplyAttributes only handles objects that have a GUID. The counter bar is shared by all
        /// passes for progress reporting.
        /// </summary>
        private void ProcessStruWalkerModel(StruWalkerModel struWalkerModel, Tekla.Structures.Model.Model teklaModel, ProgressForm progressForm)
        {
            var bar = 0;
            // The step is chosen so the number of progress updates stays below 95. With 400
            // entities and 75 assemblies: 475 * 2 / 95 + 1 = 11. At most 950 increments are then
            // made, giving at most 86 updates.
            var progressStep = (struWalkerModel.Entities.Count + struWalkerModel.Assemblies.Count) * 2 / 95 + 1;
            var entityMap = new Dictionary<string, Entity>();
            var assemblyMap = new Dictionary<string, Assembly>();
            string guid;
            foreach (var entity in struWalkerModel.Entities)
            {
                guid = null;
                // Objects without a GUID attribute are skipped. For a repeated GUID the first
                // object wins and later ones are dropped.
                if (entity.GetAttribute<string>(IdentifierAttributeKey, out guid) && !entityMap.ContainsKey(guid))
                {
                    entityMap.Add(guid, entity);
                }
                bar++;
                if (bar % progressStep == 0)
                    progressForm.UpdateProgress(1);
            }

            foreach (var assembly in struWalkerModel.Assemblies)
            {
                guid = null;
                if (assembly.GetAttribute<string>(IdentifierAttributeKey, out guid) && !assemblyMap.ContainsKey(guid))
                {
                    assemblyMap.Add(guid, assembly);
                }

                bar++;
                if (bar % progressStep == 0)
                    progressForm.UpdateProgress(1);
            }

            var euaDefinitionList = new List<AttributeDefinition>();
            foreach (var attributeDefinition in struWalkerModel.AttributeDefinitions)
            {
                string prefix = String.Empty;
                // The key must be longer than three characters, so a key of exactly "EUA" gets an
                // empty prefix and is not collected, while "EUA1" is.
                if (!String.IsNullOrEmpty(attributeDefinition.Key) && attributeDefinition.Key.Length > 3)
                        prefix = attributeDefinition.Key.Substring(0, 3);
                if (attributeDefinition.Key != null && prefix == "EUA")
                {
                    euaDefinitionList.Add(attributeDefinition);
                }
            }

            // Counting continues from the indexing passes, so bar can reach at most twice the
            // combined entity and assembly count.
            foreach (var entityIdPair in entityMap)
            {
                ApplyAttributes(entityIdPair, teklaModel, euaDefinitionList);
                
                bar++;
                if (bar % progressStep == 0)
                    progressForm.UpdateProgress(1);
            }

            foreach (var assemblyIdPair in assemblyMap)
            {
                ApplyAttributes(assemblyIdPair, teklaModel, euaDefinitionList);

                bar++;
                if (bar % progressStep == 0)
                    progressForm.UpdateProgress(1);
            }
        }

        /// <summary>
        /// Looks up the Tekla object by the GUID key; objects not found in the model are skipped
        /// silently. For each EUA definition the value is read under the definition's key and
        /// written under its Name, and a value that is absent on this entity is simply not written.
        /// </summary>
        private void ApplyAttributes(KeyValuePair<string, Entity> entityIdPair, Tekla.Structures.Model.Model teklaModel, List<AttributeDefinition> euaDefinitionList)
        {
            var teklaModelObject = teklaModel.SelectModelObject(teklaModel.GetIdentifierByGUID(entityIdPair.Key));
            if (teklaModelObject != null)
            {
                foreach (var attributeDefinition in euaDefinitionList)
                {
                    // Dispatch is on the definition's declared DataType. Any type other than
                    // float, int, bool, DateTime or string is read as an IUnit.
                    if (attributeDefinition.DataType == typeof(float))
                    {
                        var floatValue = 0.0F;
                        if (entityIdPair.Value.GetAttribute<float>(attributeDefinition.Key, out floatValue))
                        {
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, floatValue);
                        }
                    }
                    else if (attributeDefinition.DataType == typeof(int))
                    {
                        var intValue = 0;
                        if (entityIdPair.Value.GetAttribute<int>(attributeDefinition.Key, out intValue))
                        {
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, intValue);
                        }
                    }
                    else if (attributeDefinition.DataType == typeof(bool))
                    {
                        var boolValue = false;
                        if (entityIdPair.Value.GetAttribute<bool>(attributeDefinition.Key, out boolValue))
                        {
                            // Booleans are stored as the localized true or false caption text, not
                            // as numbers.
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, boolValue ? BIMReviewStrings.TrueCaption : BIMReviewStrings.FalseCaption);
                        }
                    }
                    else if (attributeDefinition.DataType == typeof(DateTime))
                    {
                        var dateValue = new DateTime();
                        if (entityIdPair.Value.GetAttribute<DateTime>(attributeDefinition.Key, out dateValue))
                        {
                            // Dates are stored as text in the current culture's short date format,
                            // so the stored string depends on the machine's regional settings.
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, dateValue.ToShortDateString());
                        }
                    }
                    else if (attributeDefinition.DataType == typeof(string))
                    {
                        var stringValue = default(string);
                        if (entityIdPair.Value.GetAttribute<string>(attributeDefinition.Key, out stringValue))
                        {
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, stringValue);
                        }
                    }
                    else
                    {
                        var iUnitValue = default(IUnit);
                        if (entityIdPair.Value.GetAttribute<IUnit>(attributeDefinition.Key, out iUnitValue))
                        {
                            // Unit values are stored in fixed units, with the unit appended to the
                            // property name; a definition named Width becomes "Width [mm]". An
                            // IUnit that is none of the four handled types writes nothing.
                            if (iUnitValue is Length)
                                teklaModelObject.SetUserProperty(attributeDefinition.Name + " [mm]", ((Length)iUnitValue).Millimeters);
                            else if (iUnitValue is Area)
                                teklaModelObject.SetUserProperty(attributeDefinition.Name + " [mm²]", ((Area)iUnitValue).MillimetersSquared);
                            else if (iUnitValue is Volume)
                                teklaModelObject.SetUserProperty(attributeDefinition.Name + " [mm³]", ((Volume)iUnitValue).MillimetersCubed);
                            else if (iUnitValue is Mass)
                                teklaModelObject.SetUserProperty(attributeDefinition.Name + " [kg]", ((Mass)iUnitValue).Kilograms);
                        }
                    }
                }

                // user attributes
                if (mUserAttributeLogic.UserAttributes.Count > 0 && teklaModelObject is Tekla.Structures.Model.Part)
                {
                    // Only runs when the Tekla object is a Part; other model objects get the EUA
                    // properties and phase but no user attributes.
                    mUserAttributeLogic.ExtractUserAttributes((Tekla.Structures.Model.Part)teklaModelObject, entityIdPair.Value, entityIdPair.Value.ParentModel);
                }

                var phaseNumberAttributeDefinition = entityIdPair.Value.ParentModel.GetAttributeDefinitionByName(PhaseNumberAttributeKey);
                var numberValue = default(object);
                var nameValue = default(object);
                Tekla.Structures.Model.Phase teklaPhase;
                // The phase is changed only when the object already reports a phase and the entity
                // carries a phase number. The phase name is optional and keeps its current value
                // when absent.
                if (teklaModelObject.GetPhase(out teklaPhase) && entityIdPair.Value.GetAttribute(phaseNumberAttributeDefinition, out numberValue))
                {
                    var phaseNameAttributeDefinition = entityIdPair.Value.ParentModel.GetAttributeDefinitionByName(PhaseNameAttributeKey);
                    if (phaseNameAttributeDefinition != null && entityIdPair.Value.GetAttribute(phaseNameAttributeDefinition, out nameValue))
                        teklaPhase.PhaseName = (string)nameValue;
                    // Unboxing cast: the stored phase number object must be a boxed int, otherwise
                    // an InvalidCastException reaches the caller's catch.
                    teklaPhase.PhaseNumber = (int)numberValue;
                    teklaModelObject.SetPhase(teklaPhase);
                }

                var lotNumberAttributeDefinition = entityIdPair.Value.ParentModel.GetAttributeDefinitionByName(LotNumberAttributeKey);
                entityIdPair.Value.GetAttribute(lotNumberAttributeDefinition, out numberValue);

                var lotNameAttributeDefinition = entityIdPair.Value.ParentModel.GetAttributeDefinitionByName(LotNameAttributeKey);
                if (lotNameAttributeDefinition != null)
                    entityIdPair.Value.GetAttribute(lotNameAttributeDefinition, out nameValue);
            }
        }

        /// <summary>
        /// Same steps as the entity overload, but for model assemblies. User attributes are
        /// extracted whenever the list is non-empty, with the selected object cast to a Tekla
        /// assembly, and no lot attributes are read.
        /// </summary>
        private void ApplyAttributes(KeyValuePair<string, Assembly> assemblyIdPair, Tekla.Structures.Model.Model teklaModel, List<AttributeDefinition> euaDefinitionList)
        {
            var teklaModelObject = teklaModel.SelectModelObject(teklaModel.GetIdentifierByGUID(assemblyIdPair.Key));
            if (teklaModelObject != null)
            {
                foreach (var attributeDefinition in euaDefinitionList)
                {
                    if (attributeDefinition.DataType == typeof(float))
                    {
                        var floatValue = 0.0F;
                        if (assemblyIdPair.Value.GetAttribute<float>(attributeDefinition.Key, out floatValue))
                        {
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, floatValue);
                        }
                    }
                    else if (attributeDefinition.DataType == typeof(int))
                    {
                        var intValue = 0;
                        if (assemblyIdPair.Value.GetAttribute<int>(attributeDefinition.Key, out intValue))
                        {
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, intValue);
                        }
                    }
                    else if (attributeDefinition.DataType == typeof(bool))
                    {
                        var boolValue = false;
                        if (assemblyIdPair.Value.GetAttribute<bool>(attributeDefinition.Key, out boolValue))
                        {
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, boolValue ? BIMReviewStrings.TrueCaption : BIMReviewStrings.FalseCaption);
                        }
                    }
                    else if (attributeDefinition.DataType == typeof(DateTime))
                    {
                        var dateValue = new DateTime();
                        if (assemblyIdPair.Value.GetAttribute<DateTime>(attributeDefinition.Key, out dateValue))
                        {
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, dateValue.ToShortDateString());
                        }
                    }
                    else if (attributeDefinition.DataType == typeof(string))
                    {
                        var stringValue = default(string);
                        if (assemblyIdPair.Value.GetAttribute<string>(attributeDefinition.Key, out stringValue))
                        {
                            teklaModelObject.SetUserProperty(attributeDefinition.Name, stringValue);
                        }
                    }
                    else
                    {
                        var iUnitValue = default(IUnit);
                        if (assemblyIdPair.Value.GetAttribute<IUnit>(attributeDefinition.Key, out iUnitValue))
                        {
                            if (iUnitValue is Length)
                                teklaModelObject.SetUserProperty(attributeDefinition.Name + " [mm]", ((Length)iUnitValue).Millimeters);
                            else if (iUnitValue is Area)
                                teklaModelObject.SetUserProperty(attributeDefinition.Name + " [mm²]", ((Area)iUnitValue).MillimetersSquared);
                            else if (iUnitValue is Volume)
                                teklaModelObject.SetUserProperty(attributeDefinition.Name + " [mm³]", ((Volume)iUnitValue).MillimetersCubed);
                            else if (iUnitValue is Mass)
                                teklaModelObject.SetUserProperty(attributeDefinition.Name + " [kg]", ((Mass)iUnitValue).Kilograms);
                        }
                    }
                }

                // user attributes
                if (mUserAttributeLogic.UserAttributes.Count > 0)
                {
                    mUserAttributeLogic.ExtractUserAttributes((Tekla.Structures.Model.Assembly)teklaModelObject, assemblyIdPair.Value, assemblyIdPair.Value.ParentModel);
                }

                var phaseNumberAttributeDefinition = assemblyIdPair.Value.ParentModel.GetAttributeDefinitionByName(PhaseNumberAttributeKey);
                var phaseNumberValue = default(object);
                Tekla.Structures.Model.Phase teklaPhase;
                if (teklaModelObject.GetPhase(out teklaPhase) && assemblyIdPair.Value.GetAttribute(phaseNumberAttributeDefinition, out phaseNumberValue))
                {
                    var phaseNameValue = default(object);
                    var phaseNameAttributeDefinition = assemblyIdPair.Value.ParentModel.GetAttributeDefinitionByName(PhaseNameAttributeKey);
                    if (phaseNameAttributeDefinition != null && assemblyIdPair.Value.GetAttribute(phaseNameAttributeDefinition, out phaseNameValue))
                        teklaPhase.PhaseName = (string)phaseNameValue;
                    // Same unboxing rule as for entities: the phase number must be stored as an
                    // int.
                    teklaPhase.PhaseNumber = (int)phaseNumberValue;
                    teklaModelObject.SetPhase(teklaPhase);
                }
            }
        }

        /// <summary>
        /// Resolves a dependency by its simple name from the folder holding this plugin assembly,
        /// including subfolders.
        /// </summary>
        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var pluginPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            var assemblyName = args.Name.Split(new char[] { ',' })[0];
            try
            {
                // The first match of a recursive search is used, so when a DLL with the same name
                // sits in several subfolders, the one listed first is loaded. Any IO or load
                // exception falls through to the return below.
                var assemblyFile = System.IO.Directory.GetFiles(pluginPath, assemblyName + ".dll", System.IO.SearchOption.AllDirectories).FirstOrDefault();
                if (string.IsNullOrEmpty(assemblyFile) == false)
                {
                    var loadedAssembly = System.Reflection.Assembly.LoadFile(assemblyFile);
                    if (loadedAssembly != null)
                        return loadedAssembly;
                }
            }
            catch { }
            // When nothing is found, the executing assembly is returned instead of null.
            return System.Reflection.Assembly.GetExecutingAssembly();
        }
        #endregion

        #region Constant Values
        /// <summary>
        /// Attribute definition names read from the BIMReview model, matched by
        /// GetAttributeDefinitionByName.
        /// </summary>
        private static readonly String PhaseNumberAttributeKey = "Phase Number";
        private static readonly String PhaseNameAttributeKey = "Phase Name";
        private static readonly String LotNumberAttributeKey = "Lot Number";
        private static readonly String LotNameAttributeKey = "Lot Name";
        /// <summary>
        /// Attribute key whose string value is used both as the dictionary key and as the Tekla
        /// GUID for object lookup.
        /// </summary>
        private static readonly String IdentifierAttributeKey = "GUID";
        #endregion
    }
}
