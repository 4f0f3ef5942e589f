// Stands in for the part of the CAD host that loads and runs plug-ins:
// TeklaHost <model folder> <plug-in name> [field=value ...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tekla.Structures.Plugins;

namespace TeklaHost
{
    /// <summary>
    /// Starts a plug-in the way the host would. It sets TEKLA_MODEL and the working directory to
    /// the model folder, then finds the class in BIMReview.exe whose Plugin attribute has the given
    /// name. With no field=value pairs and a dialog named in its user-interface attribute, it runs
    /// that dialog. Otherwise it builds the plug-in with a data object filled from the pairs and
    /// calls DefineInput, then Run. It exits with 2 on bad arguments and with 1 when the input
    /// fails or Run returns false.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: TeklaHost <model folder> <plug-in name> [field=value ...]");
                return 2;
            }

            // The host opens the model: TEKLA_MODEL names it and it is the working directory.
            string modelFolder = Path.GetFullPath(args[0]);
            Environment.SetEnvironmentVariable("TEKLA_MODEL", modelFolder);
            Directory.SetCurrentDirectory(modelFolder);

            var values = new Dictionary<string, string>();
            foreach (string pair in args.Skip(2))
            {
                int equals = pair.IndexOf('=');
                if (equals <= 0)
                {
                    Console.Error.WriteLine("Not a field=value pair: " + pair);
                    return 2;
                }
                values[pair.Substring(0, equals)] = pair.Substring(equals + 1);
            }

            string programFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            Assembly plugins = Assembly.LoadFrom(Path.Combine(programFolder, "BIMReview.exe"));
            Type pluginType = plugins.GetTypes().FirstOrDefault(t => t.GetCustomAttributes(typeof(PluginAttribute), false).Cast<PluginAttribute>().Any(a => a.Name == args[1]));
            if (pluginType == null)
            {
                Console.Error.WriteLine("No plug-in named " + args[1]);
                return 2;
            }

            Application.EnableVisualStyles();
            var userInterface = (PluginUserInterfaceAttribute)pluginType.GetCustomAttributes(typeof(PluginUserInterfaceAttribute), false).FirstOrDefault();
            if (values.Count == 0 && userInterface != null && !string.IsNullOrEmpty(userInterface.Description))
            {
                // The user opens the plug-in: its dialog does the work.
                Type formType = plugins.GetType(userInterface.Description, true);
                Application.Run((Form)Activator.CreateInstance(formType));
                return 0;
            }

            PluginBase plugin = CreatePlugin(pluginType, values);
            List<InputDefinition> input;
            try
            {
                input = plugin.DefineInput();
            }
            catch (Exception exception)
            {
                // A cancelled pick ends the plug-in before it runs.
                Console.WriteLine("DefineInput failed: " + exception.Message);
                return 1;
            }
            bool result = plugin.Run(input);
            Console.WriteLine("Run returned " + result);

            // Windows the plug-in opened stay usable until the last one is closed.
            while (Application.OpenForms.Count > 0)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return result ? 0 : 1;
        }

        /// <summary>
        /// Builds the plug-in, with its data object when its constructor takes one. The data
        /// object's fields are set from the pairs by their StructuresField name; string fields
        /// not given are empty.
        /// </summary>
        private static PluginBase CreatePlugin(Type pluginType, Dictionary<string, string> values)
        {
            ConstructorInfo constructor = pluginType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            ParameterInfo[] parameters = constructor.GetParameters();
            if (parameters.Length == 0)
            {
                return (PluginBase)constructor.Invoke(new object[0]);
            }

            Type dataType = parameters[0].ParameterType;
            object data = Activator.CreateInstance(dataType);
            var used = new HashSet<string>();
            foreach (FieldInfo field in dataType.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = (StructuresFieldAttribute)field.GetCustomAttributes(typeof(StructuresFieldAttribute), false).FirstOrDefault();
                if (attribute == null)
                {
                    continue;
                }
                string text;
                if (values.TryGetValue(attribute.AttributeName, out text))
                {
                    field.SetValue(data, Convert(text, field.FieldType));
                    used.Add(attribute.AttributeName);
                }
                else if (field.FieldType == typeof(string) && field.GetValue(data) == null)
                {
                    field.SetValue(data, string.Empty);
                }
            }
            foreach (string unknown in values.Keys.Where(k => !used.Contains(k)))
            {
                Console.Error.WriteLine("No field named " + unknown + " in " + dataType.Name);
            }
            return (PluginBase)constructor.Invoke(new[] { data });
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(int))
            {
                return int.Parse(text, CultureInfo.InvariantCulture);
            }
            if (type == typeof(double))
            {
                return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            return text;
        }
    }
}
