using System.Globalization;
using System.Text.RegularExpressions;
using Tekla.Structures.Model;

namespace pelnovel
{
    public partial class RebarInfo
    {
        public partial class RebarGeometry
        {
            /// <summary>
            /// Sets RebarSize from the size of the reinforcement that holds the bar. A mesh has two sizes: the bar
            /// takes the cross size when only the cross size's number matches its diameter, else the longitudinal size.
            /// </summary>
            private void ReadRebarSize(Reinforcement reinforcement)
            {
                if (reinforcement is SingleRebar)
                {
                    this.RebarSize = ((SingleRebar)reinforcement).Size;
                }
                else if (reinforcement is RebarGroup)
                {
                    this.RebarSize = ((RebarGroup)reinforcement).Size;
                }
                else if (reinforcement is CircleRebarGroup)
                {
                    this.RebarSize = ((CircleRebarGroup)reinforcement).Size;
                }
                else if (reinforcement is RebarMesh)
                {
                    RebarMesh rebarMesh = (RebarMesh)reinforcement;
                    // With diameter 10, cross size "10" and longitudinal size "12", this picks
                    // "10". When both sizes match, or neither does, the longitudinal size is used.
                    // Diameter must be set before this runs.
                    bool crossSizeOnlyMatches = this.SizeMatchesDiameter(rebarMesh.CrossSize)
                        && !this.SizeMatchesDiameter(rebarMesh.LongitudinalSize);
                    this.RebarSize = crossSizeOnlyMatches ? rebarMesh.CrossSize : rebarMesh.LongitudinalSize;
                }
            }

            /// <summary>
            /// True when the first number in the size (as "12" in "12 B500B") is the bar's diameter.
            /// </summary>
            private bool SizeMatchesDiameter(string size)
            {
                double sizeNumber;
                // A size with no number gives an empty string, so TryParse fails and the result is
                // false.
                return double.TryParse(FirstNumber(size), NumberStyles.Any, CultureInfo.InvariantCulture, out sizeNumber)
                    && Compare.EQ(sizeNumber, this.Diameter);
            }

            /// <summary>
            /// The first number in the size, as "12" in "12 B500B"; empty when it has none.
            /// </summary>
            internal static string FirstNumber(string size)
            {
                // Matches digits with an optional dot part: "12.5 B500" gives "12.5", a comma
                // decimal such as "12,5" gives "12", and a size with no digits gives an empty
                // string.
                return Regex.Match(size, @"\d+(\.\d+)?").Value;
            }
        }
    }
}
