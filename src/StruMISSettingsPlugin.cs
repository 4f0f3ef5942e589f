/*
 * Registers a Tekla plugin whose job is to open its settings form; it asks for no input objects,
 * and running it does nothing but report success.
 */
using System.Collections.Generic;
using Tekla.Structures.Plugins;

namespace BIMReview
{
    [Plugin("StruMISSettings")]
    [PluginUserInterface("BIMReview.StruMISSettingsForm")]
    [InputObjectDependency(PluginBase.InputObjectDependency.INDEPENDENT)]
    public class StruMISSettingsPlugin : PluginBase
    {
        public override List<InputDefinition> DefineInput()
        {
            //Not to be used
            return new List<InputDefinition>();
        }

        public override bool Run(List<InputDefinition> Input)
        {
            //Not to be used
            return true;
        }
    }
}
