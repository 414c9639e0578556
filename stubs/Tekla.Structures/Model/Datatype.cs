// Stand-in for Tekla Structures' API (Tekla.Structures.Datatype), a CAD host that is not rebuilt:
// written for this project.
namespace Tekla.Structures.Datatype
{
    /// <summary>
    /// An integer value of a dialog attribute.
    /// </summary>
    public struct Integer
    {
        private readonly int value;

        private Integer(int value)
        {
            this.value = value;
        }

        public static implicit operator Integer(int value)
        {
            return new Integer(value);
        }
    }

    /// <summary>
    /// A string value of a dialog attribute.
    /// </summary>
    public struct String
    {
        private readonly string value;

        private String(string value)
        {
            this.value = value;
        }

        public static implicit operator String(string value)
        {
            return new String(value);
        }
    }
}
