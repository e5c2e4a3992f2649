/*
 * Drives the parts panel of a started main window, and QCPartDatabase directly, against the SQLite
 * file that ClearSavedData rebuilds before each test. Parts go in through SavePart, which types
 * values into the part fields in order and presses Save. Results are checked both in the list box
 * and by querying the file with Stored. Values typed in inches are stored in millimetres and shown
 * again in whatever units the units box holds.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dual_Input_Virtual_DRO;
using Xunit;
using static DualInputVirtualDRO.Tests.TestProgram;

namespace DualInputVirtualDRO.Tests
{
    /// <summary>
    /// The parts panel over QCPartDatabase and the database made from src/Parts.sql.
    /// </summary>
    public class PartsTests
    {
        public PartsTests()
        {
            ClearSavedData();
        }

        static string[] ListedParts(Form1 Form)
        {
            // Cast<string> expects every list item to be a part ID string.
            return Find<ListBox>(Form, "PartList").Items.Cast<string>().ToArray();
        }

        [Fact]
        public void AddedPartIsListedAndShownInDisplayUnitsWithItsPicture()
        {
            // Writes a real 4×4 image to the working directory, so the picture field names a file
            // that can be loaded.
            new Bitmap(4, 4).Save("part.png");
            using (Form1 Form = Start())
            {
                Click(Form, "NewPartBut");
                SavePart(Form, "P1", "Bracket", "2", "1", "2.01", "1.01", "1.99", "0.99", "part.png", "p1.pdf");
                Assert.Equal(new[] { "P1" }, ListedParts(Form));
                // NominalX typed as 2 in the default Inches is stored as 2 × 25.4 = 50.8.
                Assert.Equal(50.8, System.Convert.ToDouble(Stored("SELECT NominalX FROM Parts WHERE PartID = 'P1'")), 9);

                Find<ComboBox>(Form, "UnitsBox").SelectedItem = "MM";
                Find<ListBox>(Form, "PartList").SelectedIndex = 0;
                // With MM selected before the part is chosen, its fields are shown in millimetres.
                Assert.Equal("50.80", Text(Form, "NominalXField"));
                // LowerLimitY 0.99 in = 25.146 mm, shown to two decimals at the default precision.
                Assert.Equal("25.15", Text(Form, "LowerLimitYField"));
                Assert.NotNull(Find<PictureBox>(Form, "PartPicture").Image);
            }
        }

        [Fact]
        public void EditedPartKeepsItsNewIdAndValuesAfterARestart()
        {
            using (Form1 Form = Start())
            {
                SavePart(Form, "P1", "Bracket", "2", "1", "2.01", "1.01", "1.99", "0.99", "", "");
                Find<ListBox>(Form, "PartList").SelectedIndex = 0;
                // Only the first three fields are retyped; the rest keep the values loaded from
                // the selected row, and the ID changes from P1 to P2.
                SavePart(Form, "P2", "Plate", "3");
            }
            using (Form1 Form = Start())
            {
                // The new window reads the same database file, so the edit replaced the row rather
                // than adding one.
                Assert.Equal(new[] { "P2" }, ListedParts(Form));
                Find<ListBox>(Form, "PartList").SelectedIndex = 0;
                Assert.Equal("3.0000", Text(Form, "NominalXField"));
                Assert.Equal("Plate", Text(Form, "PartDescField"));
                Assert.Equal(1L, Stored("SELECT COUNT(*) FROM Parts"));
            }
        }

        [Fact]
        public void DeleteRemovesTheSelectedPart()
        {
            using (Form1 Form = Start())
            {
                // On a fresh window this save works without pressing New first.
                SavePart(Form, "P1", "", "1", "1", "1", "1", "1", "1", "", "");
                Click(Form, "NewPartBut");
                SavePart(Form, "P2", "", "1", "1", "1", "1", "1", "1", "", "");
                Find<ListBox>(Form, "PartList").SelectedIndex = 0;
                Click(Form, "DeletePartBut");
                Assert.Equal(new[] { "P2" }, ListedParts(Form));
                // The query returns the first row only, so the list and the single remaining row
                // must both be P2.
                Assert.Equal("P2", Stored("SELECT PartID FROM Parts"));
            }
        }

        [Fact]
        public void CancelStopsRetryingAPartsTableThatCannotBeRead()
        {
            // Renaming the table makes every read of Parts fail, which raises the error box.
            Stored("ALTER TABLE Parts RENAME TO Kept");
            var Shown = new System.Collections.Generic.HashSet<Form>();
            using (Timer User = new Timer { Interval = 100 })
            {
                // Answers each error box with Cancel where it has one. Without Cancel the load would
                // go on for ever, so the table comes back at the second box.
                User.Tick += (Sender, Args) =>
                {
                    Form Box = Application.OpenForms.Cast<Form>().FirstOrDefault(Open => Open.Text == "Database Error");
                    // The timer keeps ticking while a box is open, and Shown.Add returns false for
                    // one already answered, so each box is pressed only once.
                    if ((Box == null) || !Shown.Add(Box))
                        return;
                    if (Shown.Count == 2)
                        Stored("ALTER TABLE Kept RENAME TO Parts");
                    Button[] Buttons = Box.Controls.OfType<Button>().ToArray();
                    (Buttons.FirstOrDefault(Answer => Answer.Text == "Cancel") ?? Buttons[0]).PerformClick();
                };
                User.Start();
                // The constructor does not return until its load ends, so the timer must answer
                // the boxes meanwhile.
                new QCPartDatabase("");
            }
            // Cancel on the first box ended the load, so no second box came and the handler never
            // restored the table.
            Assert.Single(Shown);
        }

        [Fact]
        public void DuplicatePartIdIsAnExactMatchOnAnyRow()
        {
            QCPartDatabase Parts = new QCPartDatabase("");
            System.Data.DataRow Row;
            Parts.GetNewRow(out Row);
            Row["PartID"] = "P1";
            // An ID that matches no row is not a duplicate.
            Assert.False(Parts.IsDuplicatePartName(ref Row));
            Parts.InsertPartIntoDatabase(ref Row, "");

            System.Data.DataRow Other;
            Parts.GetNewRow(out Other);
            Other["PartID"] = "P1";
            Assert.True(Parts.IsDuplicatePartName(ref Other));
            Other["PartID"] = "p1";
            // The match is case-sensitive: "p1" does not clash with "P1".
            Assert.False(Parts.IsDuplicatePartName(ref Other));
        }
    }
}
