/*
 * Checks how Form1 sorts accepted width and height readings into five tolerance bands per axis and
 * how it labels those bands. Each test starts from cleared saved data and builds two parts through
 * the form's own controls. It feeds readings through two DevicePort objects and inspects the
 * form's private count and range arrays by reflection.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dual_Input_Virtual_DRO;
using Xunit;
using static DualInputVirtualDRO.Tests.TestProgram;

namespace DualInputVirtualDRO.Tests
{
    /// <summary>
    /// Accepted measurements counted into the selected part's tolerance bands.
    /// </summary>
    public class GraphTests
    {
        public GraphTests()
        {
            // Clearing saved data keeps parts saved by earlier tests out of the part list.
            ClearSavedData();
        }

        static T Graph<T>(Form1 Form, string Name)
        {
            // GetField returns null for an unknown name, so GetValue then throws; renaming a form
            // field breaks these lookups.
            return (T)typeof(Form1).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        static Form1 StartWithParts()
        {
            Form1 Form = Start();
            Find<ComboBox>(Form, "UnitsBox").SelectedItem = "MM";
            SavePart(Form, "P1", "", "50", "25", "50.4", "25.4", "49.6", "24.6", "", "");
            Click(Form, "NewPartBut");
            SavePart(Form, "P2", "", "10", "10", "11", "11", "9", "9", "", "");
            // P1 is selected last, so its limits drive the graph: width 50 with edges 49.6 and
            // 50.4, as the second test computes.
            Find<ListBox>(Form, "PartList").SelectedIndex = 0;
            return Form;
        }

        [Fact]
        public void AcceptCountsEachAxisIntoItsBandAndAnotherPartClearsThem()
        {
            using (DevicePort WidthDevice = new DevicePort(false))
            using (DevicePort HeightDevice = new DevicePort(false))
            using (Form1 Form = StartWithParts())
            {
                Connect(Form, WidthDevice, HeightDevice);

                WidthDevice.Send("49.5 MM\n");
                Assert.True(PumpUntil(() => Text(Form, "WidthReadout") == "49.50"));
                Click(Form, "AcceptBut");
                WidthDevice.Send("50.3 MM\n");
                HeightDevice.Send("25.1 MM\n");
                Assert.True(PumpUntil(() => Text(Form, "WidthReadout") == "50.30" && Text(Form, "HeightReadout") == "25.10"));
                Click(Form, "AcceptBut");

                // 49.5 lies below 49.6, giving band 0, and 50.3 is +0.3, past half of the 0.4
                // span, giving band 3. No height had arrived at the first Accept, and only 25.1
                // (+0.1) counts, in band 2.
                Assert.Equal(new[] { 1, 0, 0, 1, 0 }, Graph<int[]>(Form, "WidthCounts"));
                Assert.Equal(new[] { 0, 0, 1, 0, 0 }, Graph<int[]>(Form, "HeightCounts"));
                Assert.Equal("0.20\n-0.20", Graph<GraphRange[]>(Form, "WidthRanges")[2].GetPointLabel("MM"));
                // 0.4 mm is 0.4/25.4 ≈ 0.0157 inches, shown as 0.016.
                Assert.Equal(">0.016", Graph<GraphRange[]>(Form, "WidthRanges")[4].GetPointLabel("Inches"));

                Find<ListBox>(Form, "PartList").SelectedIndex = 1;
                Assert.Equal(new int[5], Graph<int[]>(Form, "WidthCounts"));
                // P2's height lower edge is 9 against 10, so band 0 reads <-1.00.
                Assert.Equal("<-1.00", Graph<GraphRange[]>(Form, "HeightRanges")[0].GetPointLabel("MM"));
            }
        }

        [Fact]
        public void EachBandBoundaryFallsInOneBandOnly()
        {
            using (Form1 Form = StartWithParts())
            {
                GraphRange[] Ranges = Graph<GraphRange[]>(Form, "WidthRanges");
                double Lo = 49.6 - 50.0;
                double Hi = 50.4 - 50.0;
                double[] Boundaries = { Lo, Lo / 2, 0, Hi / 2, Hi };
                int[] Bands = { 1, 2, 2, 2, 3 };
                for (int i = 0; i < Boundaries.Length; i++)
                {
                    // Where keeps every band that claims the value. A single match shows band 2
                    // includes both half-limits, and bands 1 and 3 include the limits.
                    Assert.Equal(new[] { Bands[i] }, Enumerable.Range(0, 5).Where(Band => Ranges[Band].IsWithinRange(Boundaries[i])));
                }
            }
        }
    }
}
