// Stand-in for the CAD host's Tekla.Structures API: the identifier of a model object.
namespace Tekla.Structures
{
    /// <summary>
    /// Identifies a model object by its ID. Two identifiers with the same ID are equal, so they
    /// work as dictionary keys.
    /// </summary>
    public class Identifier
    {
        public Identifier(int id)
        {
            ID = id;
        }

        public int ID { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Identifier;
            return other != null && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }

        public override string ToString()
        {
            return ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
