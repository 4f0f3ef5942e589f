// Replacement for a library that cannot be had: internal XML form of a review document
// (.bswx, uncompressed), written by StruWalkerDocument.SerializeToFile and read back by
// DeserializeFromFile into the same objects. References between objects (attribute definitions,
// entities, assemblies, vertices, edges) are written as indexes in document order.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using AC.Applications.StruWalker.Controls.Welding;
using AC.Shared.Geometry.SolidModel;
using AC.Shared.Utility;

namespace AC.Applications.StruWalker.Controls
{
    /// <summary>
    /// Write saves a document as one indented XML tree: root settings first, then for each model
    /// its definitions, entities, assemblies, welds, grid, drawings, CAM files and Gantt charts.
    /// Each reference to another object is written as that object's position in a list taken once
    /// at the start of WriteModel. Read rebuilds the objects in the same order, so each index is
    /// looked up in a list that has already been read. Assembly children are linked in a second
    /// pass because a child can come later in the list. Solid vertices and edges are numbered in
    /// the order they are first used. Attributes with an unlisted definition or a null value are
    /// dropped on write. On read, a missing required element or attribute, or an index out of
    /// range, raises InvalidDataException.
    /// </summary>
    internal static class ReviewFileXml
    {
        private const string RootName = "BIMReviewFile";
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        #region Writing

        internal static void Write(StruWalkerDocument document, string path, StruWalkerDocument.FileFormat format)
        {
            var root = new XElement(RootName,
                new XAttribute("FileVersion", document.FileVersion.ToString(Invariant)),
                new XAttribute("Format", format.ToString()),
                OptionalAttribute("ModelID", document.ModelID),
                OptionalAttribute("AmbientColor", AttributeValueCodec.FormatColor(document.AmbientColor)),
                OptionalAttribute("GridColor", AttributeValueCodec.FormatColor(document.GridColor)),
                new XAttribute("Units", document.Units.ToString()),
                new XAttribute("DisplayGrid", document.DisplayGrid ? "true" : "false"));
            foreach (var model in document.Models)
            {
                root.Add(WriteModel(model));
            }
            var settings = new XmlWriterSettings
            {
                Indent = true,
                Encoding = new UTF8Encoding(false),
                NewLineHandling = NewLineHandling.Entitize
            };
            // Opened as a file (not a URI), so relative and backslash paths are used as given.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (var writer = XmlWriter.Create(stream, settings))
            {
                new XDocument(root).Save(writer);
            }
        }

        private static XElement WriteModel(StruWalkerModel model)
        {
            var definitions = model.AttributeDefinitions.ToList();
            var definitionIndex = IndexMap(definitions);
            var entities = model.Entities.ToList();
            var entityIndex = IndexMap(entities);
            var assemblies = model.Assemblies.ToList();
            var assemblyIndex = IndexMap(assemblies);

            var element = new XElement("Model",
                new XAttribute("Source", model.Source.ToString()),
                OptionalAttribute("Name", model.Name),
                OptionalAttribute("Identifier", model.Identifier),
                new XAttribute("WeldStandard", model.WeldStandard.ToString()),
                new XElement("ModelTransform", AttributeValueCodec.FormatMatrix(model.ModelTransform)));

            element.Add(new XElement("AttributeDefinitions", definitions.Select(definition => new XElement("Definition",
                OptionalAttribute("Key", definition.Key),
                OptionalAttribute("Name", definition.Name),
                OptionalAttribute("Type", AttributeValueCodec.TypeName(definition.DataType)),
                new XAttribute("User", definition.IsUserDefined ? "true" : "false")))));

            element.Add(new XElement("Entities", entities.Select(entity => WriteEntity(entity, definitionIndex))));

            element.Add(new XElement("Assemblies", assemblies.Select(assembly => new XElement("Assembly",
                WriteAttributes(assembly, definitionIndex),
                new XElement("Entities", IndexList(assembly.Entities, entityIndex)),
                new XElement("Children", IndexList(assembly.GetChildAssemblies(false), assemblyIndex))))));

            element.Add(new XElement("Welds", model.Welds.Select(WriteWeld)));

            if (model.Grid != null)
            {
                element.Add(new XElement("Grid",
                    model.Grid.Lines.Select(line => new XElement("Line",
                        OptionalAttribute("Label", line.Label),
                        new XAttribute("Start", AttributeValueCodec.FormatVector(line.Start)),
                        new XAttribute("End", AttributeValueCodec.FormatVector(line.End)))),
                    model.Grid.GridLevels.Select(level => new XElement("Level",
                        new XAttribute("Label", level.Key),
                        new XAttribute("Z", AttributeValueCodec.FormatDouble(level.Value))))));
            }

            element.Add(new XElement("Drawings", model.DrawingsContainer.Files.Select(file => new XElement("Drawing",
                OptionalAttribute("Path", file.FilePath),
                Convert.ToBase64String(file.Content ?? new byte[0])))));

            element.Add(new XElement("CamFiles", model.CamFileContainer.Files.Select(file => new XElement("CamFile",
                OptionalAttribute("Folder", file.Folder),
                OptionalAttribute("Name", file.FileName),
                Convert.ToBase64String(file.Content ?? new byte[0])))));

            var charts = new XElement("GanttCharts");
            foreach (var chart in model.GanttCharts)
            {
                int index;
                if (chart.Key == null || !definitionIndex.TryGetValue(chart.Key, out index))
                {
                    continue;
                }
                charts.Add(WriteGanttChart(chart.Value, index, entityIndex));
            }
            element.Add(charts);
            return element;
        }

        private static XElement WriteEntity(Entity entity, Dictionary<AttributeDefinition, int> definitionIndex)
        {
            var element = new XElement("Entity",
                OptionalAttribute("Color", AttributeValueCodec.FormatColor(entity.Color)),
                new XElement("Transform", AttributeValueCodec.FormatMatrix(entity.EntityTransform)),
                WriteAttributes(entity, definitionIndex));
            if (entity.Body != null)
            {
                var body = new XElement("Body",
                    new XAttribute("Transparent", entity.Body.Transparent ? "true" : "false"),
                    WriteAttributes(entity.Body, definitionIndex));
                var solid = entity.Body.SourceSolid as BrepSolid;
                if (solid != null)
                {
                    body.Add(WriteSolid(solid));
                }
                element.Add(body);
            }
            return element;
        }

        private static XElement WriteAttributes(AttributeHolder holder, Dictionary<AttributeDefinition, int> definitionIndex)
        {
            var element = new XElement("Attributes");
            foreach (var pair in holder.Attributes)
            {
                int index;
                if (pair.Key == null || pair.Value == null || !definitionIndex.TryGetValue(pair.Key, out index))
                {
                    continue;
                }
                element.Add(new XElement("Attribute",
                    new XAttribute("Definition", index.ToString(Invariant)),
                    new XAttribute("Type", AttributeValueCodec.TypeName(pair.Value.GetType())),
                    AttributeValueCodec.Format(pair.Value)));
            }
            return element;
        }

        private static XElement WriteSolid(BrepSolid solid)
        {
            var vertexIndex = new Dictionary<Vertex, int>();
            var edgeIndex = new Dictionary<Edge, int>();
            var vertices = new XElement("Vertices");
            var edges = new XElement("Edges");
            Func<Vertex, int> vertexId = vertex =>
            {
                int id;
                if (!vertexIndex.TryGetValue(vertex, out id))
                {
                    id = vertexIndex.Count;
                    vertexIndex.Add(vertex, id);
                    vertices.Add(new XElement("Vertex",
                        new XAttribute("Tag", vertex.Tag.ToString(Invariant)),
                        AttributeValueCodec.FormatVector(vertex.Position)));
                }
                return id;
            };
            Func<Edge, int> edgeId = edge =>
            {
                int id;
                if (!edgeIndex.TryGetValue(edge, out id))
                {
                    id = edgeIndex.Count;
                    edgeIndex.Add(edge, id);
                    var edgeElement = new XElement("Edge",
                        new XAttribute("Start", vertexId(edge.StartVertex).ToString(Invariant)),
                        new XAttribute("End", vertexId(edge.EndVertex).ToString(Invariant)));
                    if (edge.Arc != null)
                    {
                        edgeElement.Add(new XAttribute("Centre", AttributeValueCodec.FormatVector(edge.Arc.Centre)),
                                        new XAttribute("Axis", AttributeValueCodec.FormatVector(edge.Arc.Axis)),
                                        new XAttribute("Radius", AttributeValueCodec.FormatDouble(edge.Arc.Radius)));
                    }
                    edges.Add(edgeElement);
                }
                return id;
            };

            var lumps = new List<XElement>();
            foreach (var lump in solid.Lumps)
            {
                var lumpElement = new XElement("Lump");
                foreach (var shell in lump.Shells)
                {
                    var shellElement = new XElement("Shell");
                    foreach (var face in shell.Faces)
                    {
                        var faceElement = new XElement("Face");
                        if (face.Plane != null)
                        {
                            faceElement.Add(new XAttribute("Normal", AttributeValueCodec.FormatVector(face.Plane.Normal)),
                                            new XAttribute("Distance", AttributeValueCodec.FormatDouble(face.Plane.Distance)));
                        }
                        foreach (var loop in face.Loops)
                        {
                            var tokens = loop.CoedgeList
                                .Where(coedge => coedge.Edge != null)
                                .Select(coedge => edgeId(coedge.Edge).ToString(Invariant) + (coedge.Sense == Coedge.Direction.Forward ? "F" : "R"));
                            faceElement.Add(new XElement("Loop", string.Join(" ", tokens)));
                        }
                        shellElement.Add(faceElement);
                    }
                    lumpElement.Add(shellElement);
                }
                lumps.Add(lumpElement);
            }

            var holes = solid.DrilledHoles.Select(hole => new XElement("Hole",
                new XAttribute("ThroughAll", hole.ThroughAll ? "true" : "false"),
                WriteHole("Entry", hole.Entry),
                WriteHole("Exit", hole.Exit)));
            return new XElement("Solid", vertices, edges, lumps, holes);
        }

        private static XElement WriteHole(string name, Drill.Hole hole)
        {
            return new XElement(name,
                new XAttribute("Shape", hole.Shape.ToString()),
                new XAttribute("Centre", AttributeValueCodec.FormatVector(hole.Centre)),
                new XAttribute("Axis", AttributeValueCodec.FormatVector(hole.Axis)),
                new XAttribute("Radius", AttributeValueCodec.FormatDouble(hole.Radius)),
                new XAttribute("SlotVector", AttributeValueCodec.FormatVector(hole.SlotVector)));
        }

        private static XElement WriteWeld(Weld weld)
        {
            return new XElement("Weld",
                OptionalAttribute("Guid", weld.Guid),
                OptionalAttribute("MainPartGuid", weld.MainPartGuid),
                OptionalAttribute("SecondaryPartGuid", weld.SecondaryPartGuid),
                new XAttribute("Process", weld.Process.ToString()),
                new XAttribute("NDTInspection", weld.NDTInspection.ToString()),
                new XAttribute("ElectrodeClassification", weld.ElectrodeClassification.ToString()),
                new XAttribute("TypeAbove", weld.TypeAbove.ToString()),
                new XAttribute("TypeBelow", weld.TypeBelow.ToString()),
                new XAttribute("ContourAbove", weld.ContourAbove.ToString()),
                new XAttribute("ContourBelow", weld.ContourBelow.ToString()),
                new XAttribute("FinishAbove", weld.FinishAbove.ToString()),
                new XAttribute("FinishBelow", weld.FinishBelow.ToString()),
                new XAttribute("SizeAbove", AttributeValueCodec.FormatDouble(weld.SizeAbove)),
                new XAttribute("SizeBelow", AttributeValueCodec.FormatDouble(weld.SizeBelow)),
                new XAttribute("Length", AttributeValueCodec.FormatDouble(weld.Length)));
        }

        private static XElement WriteGanttChart(GanttChartDocument chart, int definition, Dictionary<Entity, int> entityIndex)
        {
            var element = new XElement("GanttChart", new XAttribute("Definition", definition.ToString(Invariant)));
            if (chart.DataSet != null)
            {
                using (var text = new StringWriter(Invariant))
                {
                    chart.DataSet.WriteXml(text, XmlWriteMode.WriteSchema);
                    element.Add(new XElement("DataSet", text.ToString()));
                }
            }
            element.Add(new XElement("Tasks", chart.EntityMap.Where(task => task.Key != null).Select(task => new XElement("Task",
                new XAttribute("KeyType", AttributeValueCodec.TypeName(task.Key.GetType())),
                new XAttribute("Key", AttributeValueCodec.Format(task.Key)),
                IndexList(task.Value ?? new List<Entity>(), entityIndex)))));
            element.Add(new XElement("WorkingDays", chart.WorkingDays.Select(day => new XElement("Day",
                new XAttribute("Name", day.Key),
                new XAttribute("Working", day.Value != null && day.Value.First ? "true" : "false"),
                string.Join(" ", (day.Value == null || day.Value.Second == null ? new List<DateTime>() : day.Value.Second)
                    .Select(time => AttributeValueCodec.Format(time)))))));
            return element;
        }

        private static XAttribute OptionalAttribute(string name, string value)
        {
            return value == null ? null : new XAttribute(name, value);
        }

        private static Dictionary<T, int> IndexMap<T>(IList<T> items)
        {
            var map = new Dictionary<T, int>();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null && !map.ContainsKey(items[i]))
                {
                    map.Add(items[i], i);
                }
            }
            return map;
        }

        /// <summary>
        /// The indexes of the items, skipping items that are not in the model.
        /// </summary>
        private static string IndexList<T>(IEnumerable<T> items, Dictionary<T, int> index)
        {
            var ids = new List<string>();
            foreach (var item in items)
            {
                int id;
                if (item != null && index.TryGetValue(item, out id))
                {
                    ids.Add(id.ToString(Invariant));
                }
            }
            return string.Join(" ", ids);
        }

        #endregion

        #region Reading

        internal static StruWalkerDocument Read(string path)
        {
            XDocument xml;
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var reader = XmlReader.Create(stream, settings))
            {
                xml = XDocument.Load(reader, LoadOptions.PreserveWhitespace);
            }
            XElement root = xml.Root;
            if (root == null || root.Name.LocalName != RootName)
            {
                throw new InvalidDataException(string.Format("'{0}' is not a BIM-Review file.", path));
            }
            var document = new StruWalkerDocument(byte.Parse(Required(root, "FileVersion"), Invariant));
            document.ModelID = (string)root.Attribute("ModelID");
            document.AmbientColor = AttributeValueCodec.ParseColor((string)root.Attribute("AmbientColor"));
            document.GridColor = AttributeValueCodec.ParseColor((string)root.Attribute("GridColor"));
            document.Units = ParseEnum<UnitsOfMeasurement>(Required(root, "Units"));
            document.DisplayGrid = bool.Parse(Required(root, "DisplayGrid"));
            foreach (var modelElement in root.Elements("Model"))
            {
                document.AddModel(ReadModel(modelElement));
            }
            return document;
        }

        private static StruWalkerModel ReadModel(XElement element)
        {
            var model = new StruWalkerModel(ParseEnum<StruWalkerModel.ModelSource>(Required(element, "Source")));
            model.Name = (string)element.Attribute("Name");
            model.Identifier = (string)element.Attribute("Identifier");
            model.WeldStandard = ParseEnum<Weld.WeldStandard>(Required(element, "WeldStandard"));
            model.ModelTransform = AttributeValueCodec.ParseMatrix(Child(element, "ModelTransform").Value);

            var definitions = new List<AttributeDefinition>();
            foreach (var definitionElement in Child(element, "AttributeDefinitions").Elements("Definition"))
            {
                var definition = new AttributeDefinition(
                    (string)definitionElement.Attribute("Key"),
                    (string)definitionElement.Attribute("Name"),
                    AttributeValueCodec.ResolveType((string)definitionElement.Attribute("Type")),
                    bool.Parse(Required(definitionElement, "User")));
                definitions.Add(definition);
                model.AddLoadedAttributeDefinition(definition);
            }

            var entities = new List<Entity>();
            foreach (var entityElement in Child(element, "Entities").Elements("Entity"))
            {
                Body body = null;
                XElement bodyElement = entityElement.Element("Body");
                if (bodyElement != null)
                {
                    XElement solidElement = bodyElement.Element("Solid");
                    body = new Body(model, solidElement == null ? null : ReadSolid(solidElement), bool.Parse(Required(bodyElement, "Transparent")));
                    ReadAttributes(bodyElement, body, definitions);
                }
                var entity = new Entity(model, body,
                    AttributeValueCodec.ParseMatrix(Child(entityElement, "Transform").Value),
                    AttributeValueCodec.ParseColor((string)entityElement.Attribute("Color")));
                ReadAttributes(entityElement, entity, definitions);
                entities.Add(entity);
                model.AddEntity(entity);
            }

            var assemblyElements = Child(element, "Assemblies").Elements("Assembly").ToList();
            var assemblies = new List<Assembly>();
            foreach (var assemblyElement in assemblyElements)
            {
                var assembly = new Assembly(model);
                ReadAttributes(assemblyElement, assembly, definitions);
                foreach (int index in AttributeValueCodec.ParseInts(Child(assemblyElement, "Entities").Value))
                {
                    assembly.AddEntity(Item(entities, index, "entity"));
                }
                assemblies.Add(assembly);
                model.AddAssembly(assembly);
            }
            for (int i = 0; i < assemblyElements.Count; i++)
            {
                foreach (int index in AttributeValueCodec.ParseInts(Child(assemblyElements[i], "Children").Value))
                {
                    assemblies[i].AddChildAssembly(Item(assemblies, index, "assembly"));
                }
            }

            foreach (var weldElement in Child(element, "Welds").Elements("Weld"))
            {
                model.AddWeld(ReadWeld(weldElement, model));
            }

            XElement gridElement = element.Element("Grid");
            if (gridElement == null)
            {
                model.Grid = null;
            }
            else
            {
                foreach (var line in gridElement.Elements("Line"))
                {
                    model.Grid.AddGridLine((string)line.Attribute("Label"),
                        AttributeValueCodec.ParseVector(Required(line, "Start")),
                        AttributeValueCodec.ParseVector(Required(line, "End")));
                }
                foreach (var level in gridElement.Elements("Level"))
                {
                    model.Grid.GridLevels.Add(Required(level, "Label"), AttributeValueCodec.ParseDouble(Required(level, "Z")));
                }
            }

            foreach (var drawing in Child(element, "Drawings").Elements("Drawing"))
            {
                model.DrawingsContainer.Add(new DrawingFile((string)drawing.Attribute("Path"), Convert.FromBase64String(drawing.Value)));
            }
            foreach (var camFile in Child(element, "CamFiles").Elements("CamFile"))
            {
                model.CamFileContainer.Add(new CamFile((string)camFile.Attribute("Folder"), (string)camFile.Attribute("Name"), Convert.FromBase64String(camFile.Value)));
            }

            foreach (var chartElement in Child(element, "GanttCharts").Elements("GanttChart"))
            {
                var definition = Item(definitions, int.Parse(Required(chartElement, "Definition"), Invariant), "attribute definition");
                model.GanttCharts.Add(definition, ReadGanttChart(chartElement, definition, model, entities));
            }
            return model;
        }

        private static void ReadAttributes(XElement owner, AttributeHolder holder, List<AttributeDefinition> definitions)
        {
            XElement attributes = owner.Element("Attributes");
            if (attributes == null)
            {
                return;
            }
            foreach (var attribute in attributes.Elements("Attribute"))
            {
                var definition = Item(definitions, int.Parse(Required(attribute, "Definition"), Invariant), "attribute definition");
                holder.Attributes[definition] = AttributeValueCodec.Parse(Required(attribute, "Type"), attribute.Value);
            }
        }

        private static BrepSolid ReadSolid(XElement element)
        {
            var vertices = Child(element, "Vertices").Elements("Vertex")
                .Select(vertex => new Vertex(AttributeValueCodec.ParseVector(vertex.Value), int.Parse(Required(vertex, "Tag"), Invariant)))
                .ToList();
            var edges = new List<Edge>();
            foreach (var edgeElement in Child(element, "Edges").Elements("Edge"))
            {
                Vertex start = Item(vertices, int.Parse(Required(edgeElement, "Start"), Invariant), "vertex");
                Vertex end = Item(vertices, int.Parse(Required(edgeElement, "End"), Invariant), "vertex");
                Arc arc = null;
                if (edgeElement.Attribute("Centre") != null)
                {
                    arc = new Arc(AttributeValueCodec.ParseVector(Required(edgeElement, "Centre")),
                                  AttributeValueCodec.ParseVector(Required(edgeElement, "Axis")),
                                  AttributeValueCodec.ParseDouble(Required(edgeElement, "Radius")));
                }
                edges.Add(new Edge(start, end, arc));
            }

            var solid = new BrepSolid();
            foreach (var lumpElement in element.Elements("Lump"))
            {
                var shells = new List<Shell>();
                foreach (var shellElement in lumpElement.Elements("Shell"))
                {
                    var faces = new List<Face>();
                    foreach (var faceElement in shellElement.Elements("Face"))
                    {
                        Plane plane = null;
                        if (faceElement.Attribute("Normal") != null)
                        {
                            plane = new Plane(AttributeValueCodec.ParseVector(Required(faceElement, "Normal")),
                                              AttributeValueCodec.ParseDouble(Required(faceElement, "Distance")));
                        }
                        var loops = new List<Loop>();
                        foreach (var loopElement in faceElement.Elements("Loop"))
                        {
                            var coedges = new List<Coedge>();
                            foreach (var token in loopElement.Value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                char sense = token[token.Length - 1];
                                if (sense != 'F' && sense != 'R')
                                {
                                    throw new FormatException(string.Format("Bad coedge '{0}' in the review file.", token));
                                }
                                Edge edge = Item(edges, int.Parse(token.Substring(0, token.Length - 1), Invariant), "edge");
                                coedges.Add(new Coedge(null, edge, sense == 'F' ? Coedge.Direction.Forward : Coedge.Direction.Reverse));
                            }
                            loops.Add(new Loop(coedges.ToArray()));
                        }
                        faces.Add(new Face(plane, loops.ToArray()));
                    }
                    shells.Add(new Shell(faces.ToArray()));
                }
                solid.AddLump(new Lump(shells.ToArray()));
            }
            foreach (var holeElement in element.Elements("Hole"))
            {
                Drill.DrillHole(solid, ReadHole(Child(holeElement, "Entry")), ReadHole(Child(holeElement, "Exit")),
                                bool.Parse(Required(holeElement, "ThroughAll")));
            }
            return solid;
        }

        private static Drill.Hole ReadHole(XElement element)
        {
            var hole = new Drill.Hole(ParseEnum<Drill.Hole.HoleShape>(Required(element, "Shape")),
                                      AttributeValueCodec.ParseVector(Required(element, "Centre")),
                                      AttributeValueCodec.ParseVector(Required(element, "Axis")),
                                      AttributeValueCodec.ParseDouble(Required(element, "Radius")));
            hole.SlotVector = AttributeValueCodec.ParseVector(Required(element, "SlotVector"));
            return hole;
        }

        private static Weld ReadWeld(XElement element, StruWalkerModel model)
        {
            return new Weld(model)
            {
                Guid = (string)element.Attribute("Guid"),
                MainPartGuid = (string)element.Attribute("MainPartGuid"),
                SecondaryPartGuid = (string)element.Attribute("SecondaryPartGuid"),
                Process = ParseEnum<Weld.WeldProcessEnum>(Required(element, "Process")),
                NDTInspection = ParseEnum<Weld.WeldNDTInspectionEnum>(Required(element, "NDTInspection")),
                ElectrodeClassification = ParseEnum<Weld.WeldElectrodeClassificationEnum>(Required(element, "ElectrodeClassification")),
                TypeAbove = ParseEnum<Weld.WeldTypeEnum>(Required(element, "TypeAbove")),
                TypeBelow = ParseEnum<Weld.WeldTypeEnum>(Required(element, "TypeBelow")),
                ContourAbove = ParseEnum<Weld.WeldContourEnum>(Required(element, "ContourAbove")),
                ContourBelow = ParseEnum<Weld.WeldContourEnum>(Required(element, "ContourBelow")),
                FinishAbove = ParseEnum<Weld.WeldFinishEnum>(Required(element, "FinishAbove")),
                FinishBelow = ParseEnum<Weld.WeldFinishEnum>(Required(element, "FinishBelow")),
                SizeAbove = AttributeValueCodec.ParseDouble(Required(element, "SizeAbove")),
                SizeBelow = AttributeValueCodec.ParseDouble(Required(element, "SizeBelow")),
                Length = AttributeValueCodec.ParseDouble(Required(element, "Length"))
            };
        }

        private static GanttChartDocument ReadGanttChart(XElement element, AttributeDefinition definition, StruWalkerModel model, List<Entity> entities)
        {
            DataSet dataSet = null;
            XElement dataSetElement = element.Element("DataSet");
            if (dataSetElement != null)
            {
                dataSet = new DataSet();
                using (var text = new StringReader(dataSetElement.Value))
                {
                    dataSet.ReadXml(text, XmlReadMode.ReadSchema);
                }
            }
            var entityMap = new Dictionary<object, List<Entity>>();
            foreach (var task in Child(element, "Tasks").Elements("Task"))
            {
                object key = AttributeValueCodec.Parse(Required(task, "KeyType"), Required(task, "Key"));
                entityMap[key] = AttributeValueCodec.ParseInts(task.Value).Select(index => Item(entities, index, "entity")).ToList();
            }
            var workingDays = new Dictionary<string, Pair<bool, List<DateTime>>>();
            foreach (var day in Child(element, "WorkingDays").Elements("Day"))
            {
                var times = day.Value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(token => (DateTime)AttributeValueCodec.Parse("DateTime", token))
                    .ToList();
                workingDays[Required(day, "Name")] = new Pair<bool, List<DateTime>>(bool.Parse(Required(day, "Working")), times);
            }
            return new GanttChartDocument(definition, model, dataSet, entityMap, workingDays);
        }

        private static XElement Child(XElement element, string name)
        {
            XElement child = element.Element(name);
            if (child == null)
            {
                throw new InvalidDataException(string.Format("The review file has no <{0}> in <{1}>.", name, element.Name.LocalName));
            }
            return child;
        }

        private static string Required(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute == null)
            {
                throw new InvalidDataException(string.Format("The review file has no {0} on <{1}>.", name, element.Name.LocalName));
            }
            return attribute.Value;
        }

        private static T Item<T>(List<T> items, int index, string what)
        {
            if (index < 0 || index >= items.Count)
            {
                throw new InvalidDataException(string.Format("The review file refers to a missing {0} ({1}).", what, index));
            }
            return items[index];
        }

        private static T ParseEnum<T>(string text)
        {
            return (T)Enum.Parse(typeof(T), text);
        }

        #endregion
    }
}
