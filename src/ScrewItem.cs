/*
 * Loads fastener catalogue entries from a binary file into four typed lists and gives each entry a
 * readable text form. ScrewItem.ReadScrewDBFile reads a header holding an entry count and a
 * per-entry byte size, then walks the records, reading each field at an offset from the record
 * start. A type byte in each record decides whether it becomes a BoltItem, NutItem, StudItem or
 * WasherItem, each extending ScrewItem with extra dimensions read for that kind. The caller
 * supplies the lists and gets back whether the number of items collected matches the header count.
 */
namespace BIMReview
{
    /// <summary>
    /// Holds the fields shared by every catalogue entry; the static reader creates only instances
    /// of the four subclasses below.
    /// </summary>
    internal class ScrewItem
    {
        internal string Name { get; set; }
        /// <summary>
        /// The reader passes the note text read from each record into this property.
        /// </summary>
        internal string Standard { get; set; }
        internal float Diameter { get; set; }
        internal float Length { get; set; }
        internal float Weight { get; set; }

        internal ScrewItem(string name, string standard, float diameter, float length, float weight)
        {
            Name = name;
            Standard = standard;
            Diameter = diameter;
            Length = length;
            Weight = weight;
        }

        /// <summary>
        /// Produces a semicolon-separated list of the five shared fields; each subclass appends its
        /// own fields to this text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name = {0} ; Standard = {1} ; Diameter = {2} ; Length = {3}; Weight = {4}", Name, Standard, Diameter, Length, Weight);
        }

        /// <summary>
        /// Reads the records the header announces and appends each to the list for its kind. The
        /// lists are not cleared and their existing counts take part in the loop test, so items
        /// already present shorten the number of records read. An unknown type byte throws
        /// InvalidDataException, and a file that ends early throws EndOfStreamException from the
        /// reader.
        /// </summary>
        internal static bool ReadScrewDBFile(string fileName, System.Collections.Generic.List<BoltItem> boltList, System.Collections.Generic.List<NutItem> nutList, System.Collections.Generic.List<StudItem> studList, System.Collections.Generic.List<WasherItem> washerList)
        {
            bool result = false;
            using (System.IO.Stream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                // Characters are decoded with the system default encoding, so the bytes a name
                // occupies depend on that encoding; the explicit position resets below keep every
                // later field aligned regardless.
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream, System.Text.Encoding.Default))
                {
                    // The header reads three 32-bit integers (12 bytes), but records start at
                    // offset 13; names are read up to 40 characters.
                    const int headerSize = 13;
                    const int itemNameLength = 40;
                    const int itemNoteLength = 18;

                    // One buffer serves both the name and the note; each string is copied out
                    // before the buffer is overwritten.
                    char[] itemName = new char[itemNameLength];

                    // The first header integer is skipped; the second is the record count and the
                    // third is the record size that every offset below depends on.
                    reader.ReadInt32();
                    int itemNum = reader.ReadInt32();    // num of Bolt or Nut or Stud or Washer items
                    int itemByte = reader.ReadInt32();

                    int cursor = headerSize;
                    // Each pass either adds exactly one item to one list or throws, so the loop
                    // stops once the combined count reaches itemNum; with itemNum zero or negative
                    // it does not run.
                    while (boltList.Count + nutList.Count + studList.Count + washerList.Count < itemNum)
                    {
                        // Seeking to the record start on every pass means the bytes consumed by
                        // the previous record's reads cannot shift this one.
                        reader.BaseStream.Position = cursor;

                        // The name ends at the first NUL; if none appears within 40 characters the
                        // whole buffer is used, and a leading NUL gives an empty name.
                        int nameLen = itemNameLength;
                        for (int i = 0; i < itemNameLength; i++)
                        {
                            itemName[i] = reader.ReadChar();
                            if (itemName[i] == '\0')
                            {
                                nameLen = i;
                                break;
                            }
                        }
                        string name = new string(itemName, 0, nameLen);

                        // Only record sizes 88 and 116 have known field offsets; for any other
                        // size the position stays where the name read stopped. Example with size
                        // 88 and cursor 13: diameter at 45, length at 49, note at 53.
                        if (itemByte == 88)
                        {
                            reader.BaseStream.Position = cursor + 32;
                        }
                        else if (itemByte == 116)
                        {
                            reader.BaseStream.Position = cursor + 44;
                        }
                        float diameter = reader.ReadSingle();

                        if (itemByte == 88)
                        {
                            reader.BaseStream.Position = cursor + 36;
                        }
                        else if (itemByte == 116)
                        {
                            reader.BaseStream.Position = cursor + 48;
                        }
                        float length = reader.ReadSingle();

                        if (itemByte == 88)
                        {
                            reader.BaseStream.Position = cursor + 40;
                        }
                        else if (itemByte == 116)
                        {
                            reader.BaseStream.Position = cursor + 52;
                        }

                        // The note is read from the note offset chosen above and stops at the
                        // first NUL.
                        int noteLen = itemNoteLength;
                        for (int i = 0; i < itemNameLength; i++)
                        {
                            itemName[i] = reader.ReadChar();
                            if (itemName[i] == '\0')
                            {
                                noteLen = i;
                                break;
                            }
                        }
                        string note = new string(itemName, 0, noteLen);

                        // Weight and the type byte sit at fixed distances from the record end:
                        // with size 88 and cursor 13, weight is at 13 + 88 − 28 = 73 and the type
                        // byte at 13 + 88 − 36 = 65.
                        reader.BaseStream.Position = cursor + itemByte - 28;
                        float weight = reader.ReadSingle();


                        reader.BaseStream.Position = cursor + itemByte - 36;
                        ScrewItemType type = ScrewItemType.Unknown;
                        byte packType = reader.ReadByte();
                        // Codes 1, 2 and 3 map to the three bolt variants, 45 to a stud, 101 to a
                        // nut and 201 to a washer; any other value aborts the read, and items
                        // already added stay in the lists.
                        switch (packType)
                        {
                            case 1:
                                type = ScrewItemType.BoltXOX;
                                break;
                            case 2:
                                type = ScrewItemType.BoltCup;
                                break;
                            case 3:
                                type = ScrewItemType.BoltCSK;
                                break;
                            case 45:
                                type = ScrewItemType.Stud;
                                break;
                            case 101:
                                type = ScrewItemType.Nut;
                                break;
                            case 201:
                                type = ScrewItemType.Washer;
                                break;
                            default:
                                throw new System.IO.InvalidDataException("Unknown screw item type: " + packType);
                        };

                        // Bolts keep their variant in Type because all three variants share one
                        // list; the six extra floats come from consecutive 4-byte slots, the last
                        // one starting 8 bytes before the record end.
                        if (type == ScrewItemType.BoltCSK || type == ScrewItemType.BoltCup || type == ScrewItemType.BoltXOX)
                        {
                            BoltItem boltItem = new BoltItem(name, note, diameter, length, weight);
                            boltItem.Type = type;
                            boltList.Add(boltItem);

                            reader.BaseStream.Position = cursor + itemByte - 28;
                            boltItem.AddDist = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 24;
                            boltItem.TopThick = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 20;
                            boltItem.ThreadLen = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 16;
                            boltItem.WasherTol = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 12;
                            boltItem.SpanSize = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 8;
                            boltItem.TopDiam = reader.ReadSingle();
                        }
                        else if (type == ScrewItemType.Nut)
                        {
                            // Nuts read five floats from the slots starting 24, 20, 16, 12 and 8
                            // bytes before the record end.
                            NutItem nutItem = new NutItem(name, note, diameter, length, weight);
                            nutList.Add(nutItem);

                            reader.BaseStream.Position = cursor + itemByte - 24;
                            nutItem.CalcThick = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 20;
                            nutItem.RealThick = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 16;
                            nutItem.InnerDiam = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 12;
                            nutItem.SpanSize = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 8;
                            nutItem.TopDiam = reader.ReadSingle();
                        }
                        else if (type == ScrewItemType.Stud)
                        {
                            // Studs use only the slots starting 24 and 8 bytes before the record
                            // end.
                            StudItem studItem = new StudItem(name, note, diameter, length, weight);
                            studList.Add(studItem);

                            reader.BaseStream.Position = cursor + itemByte - 24;
                            studItem.TopThick = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 8;
                            studItem.TopDiam = reader.ReadSingle();
                        }
                        else if (type == ScrewItemType.Washer)
                        {
                            // Washers read four floats from the slots starting 24, 20, 16 and 12
                            // bytes before the record end.
                            WasherItem washerItem = new WasherItem(name, note, diameter, length, weight);
                            washerList.Add(washerItem);

                            reader.BaseStream.Position = cursor + itemByte - 24;
                            washerItem.CalcThick = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 20;
                            washerItem.RealThick = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 16;
                            washerItem.InnerDiam = reader.ReadSingle();
                            reader.BaseStream.Position = cursor + itemByte - 12;
                            washerItem.OuterDiam = reader.ReadSingle();
                        }

                        // The next record starts one byte past this record's size: with size 88,
                        // the cursor moves from 13 to 102.
                        cursor += itemByte + 1;
                    }

                    // The counts include anything the lists held before the call, so this equality
                    // is the only success signal; a negative header count leaves it false.
                    if (itemNum == boltList.Count + nutList.Count + studList.Count + washerList.Count)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Bolt entry carrying the head and thread dimensions read from the tail of its record.
    /// </summary>
    internal class BoltItem : ScrewItem
    {
        internal BoltItem(string name, string standard, float diameter, float length, float weight) : base(name, standard, diameter, length, weight) { }

        internal float AddDist { get; set; }
        internal float TopThick { get; set; }
        internal float ThreadLen { get; set; }
        internal float WasherTol { get; set; }
        internal float SpanSize { get; set; }
        internal float TopDiam { get; set; }
        /// <summary>
        /// The reader sets this to the bolt variant decoded from the record's type byte.
        /// </summary>
        internal ScrewItemType Type { get; set; }

        /// <summary>
        /// Extends the shared text with the six bolt dimensions; the nut, stud and washer classes
        /// follow the same pattern with their own fields.
        /// </summary>
        public override string ToString()
        {
            string result = base.ToString();
            result += string.Format("; AddDist = {0} ; TopThick = {1} ; ThreadLen = {2} ; WasherTol = {3} ; SpanSize = {4} ; TopDiam = {5}", AddDist, TopThick, ThreadLen, WasherTol, SpanSize, TopDiam);
            return result;
        }
    }

    internal class NutItem : ScrewItem
    {
        internal NutItem(string name, string standard, float diameter, float length,float weight) : base(name, standard, diameter, length, weight) { }

        internal float CalcThick { get; set; }
        internal float RealThick { get; set; }
        internal float InnerDiam { get; set; }
        internal float SpanSize { get; set; }
        internal float TopDiam { get; set; }

        public override string ToString()
        {
            string result = base.ToString();
            result += string.Format("; CalcThick = {0} ; RealThick = {1} ; InnerDiam = {2} ; SpanSize = {3} ; TopDiam = {4}", CalcThick, RealThick, InnerDiam, SpanSize, TopDiam);
            return result;
        }
    }

    internal class StudItem : ScrewItem
    {
        internal StudItem(string name, string standard, float diameter, float length, float weight) : base(name, standard, diameter, length, weight) { }

        internal float TopThick { get; set; }
        internal float TopDiam { get; set; }

        public override string ToString()
        {
            string result = base.ToString();
            result += string.Format("; TopThick = {0} ; TopDiam = {1}", TopThick, TopDiam);
            return result;
        }
    }

    /// <summary>
    /// Washer entry; unlike the nut it has an outer diameter in place of a span size and top
    /// diameter.
    /// </summary>
    internal class WasherItem : ScrewItem
    {
        internal WasherItem(string name, string standard, float diameter, float length, float weight) : base(name, standard, diameter, length, weight) { }

        internal float CalcThick { get; set; }
        internal float RealThick { get; set; }
        internal float InnerDiam { get; set; }
        internal float OuterDiam { get; set; }

        public override string ToString()
        {
            string result = base.ToString();
            result += string.Format("; CalcThick = {0} ; RealThick = {1} ; InnerDiam = {2} ; OuterDiam = {3}", CalcThick, RealThick, InnerDiam, OuterDiam);
            return result;
        }
    }
}
