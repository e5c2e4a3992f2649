/*
 * Holds the Parts table of an Access database file in memory and writes single-row deletes,
 * updates and inserts back to the file. Every operation first reopens the file through
 * OpenPartDatabase, which replaces the connection, data set and adapter. LoadPartDatabase then
 * fills the table, while each write method attaches a parameterized command to the fresh adapter
 * and lets Adapter.Update send the row's pending change. Rows from GetRowData and GetNewRow belong
 * to the in-memory table, so the caller edits them there before calling the matching write method.
 * A failed write shows an error and reloads the table from the file.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Dual_Input_Virtual_DRO
{
    class QCPartDatabase
    {
        /// <summary>
        /// These are replaced on every OpenPartDatabase call, but PartsDataTable changes only after
        /// a successful fill, so the write methods work on the table from the last load.
        /// </summary>
        private OleDbConnection MyConn;
        private DataSet PartsDataSet;
        private DataTable PartsDataTable;
        private OleDbDataAdapter Adapter;

        /// <summary>
        /// Loads the table straight away; if the file cannot be opened, the load asks the
        /// application to exit.
        /// </summary>
        public QCPartDatabase(string DatabaseDir)
        {
            LoadPartDatabase(DatabaseDir);
        }

        /// <summary>
        /// Looks for 2D Parts.mdb in DatabaseDir, or by bare name when DatabaseDir is empty, which
        /// resolves against the current working directory. Opens a connection through the ACE OLE
        /// DB provider and prepares an adapter for SELECT * from Parts. If any step throws, it
        /// shows the error and returns false.
        /// </summary>
        private Boolean OpenPartDatabase(string DatabaseDir)
        {
            try
            {
                string PartsDatabaseName = "2D Parts.mdb";

                string FileName = PartsDatabaseName;
                if (DatabaseDir != "")
                {
                    FileName = DatabaseDir + "\\" + PartsDatabaseName;
                }

                String myConnStr = "Provider=Microsoft.ACE.OLEDB.12.0; Data Source=" + FileName ;

                MyConn = new OleDbConnection(myConnStr);

                String MyCommand = "SELECT * from Parts";

                PartsDataSet = new DataSet();
                MyConn.Open();

                Adapter = new OleDbDataAdapter(MyCommand, MyConn);

                return true;

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Unable to Open parts database file\n",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Fills a new data set and takes its first table as the parts table, then closes the
        /// connection.
        /// </summary>
        public void LoadPartDatabase(string DatabaseDir)
        {
            if (OpenPartDatabase(DatabaseDir))
            {
                try
                {
                    Adapter.Fill(PartsDataSet, "Parts");
                    PartsDataTable = PartsDataSet.Tables[0];
                    MyConn.Close();

                }
                catch (Exception ex)
                {
                    // Retry calls this method again, reopening the file each time, with no limit
                    // on attempts.
                    DialogResult Answer = MessageBox.Show(String.Format("Unable to update part database:\n{0}",ex.Message), "Database Error",
                                                                MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                    MyConn.Close();
                    // Retry loads again; Cancel stops retrying and leaves the table as it was.
                    if (Answer == DialogResult.Retry)
                        LoadPartDatabase(DatabaseDir);
                }
            }
            else
            {
                // error opening Parts database.			
                Application.Exit();
            }

        }

        /// <summary>
        /// Removes the row at Index from both the in-memory table and the file; Index must be a
        /// valid row position.
        /// </summary>
        public void DeletePartFromDatabase(int Index, string DBDir)
        {
            if (OpenPartDatabase(DBDir))
            {

                try
                {

                    string DeleteStr = "DELETE FROM Parts WHERE PartID = @PartID";

                    Adapter.DeleteCommand = new OleDbCommand(DeleteStr, MyConn);

                    // The PartID is read before Delete, because the current values of a deleted
                    // row can no longer be read. OLE DB matches parameters by position, not by
                    // name, so their order must follow the placeholders in the SQL.
                    Adapter.DeleteCommand.Parameters.AddWithValue("@PartID", PartsDataTable.Rows[Index]["PartID"].ToString());

                    PartsDataTable.Rows[Index].Delete();
                  
                    // Update sends the row's Deleted state through DeleteCommand, and on success
                    // the row leaves the table. If it fails, the reload in the catch restores the
                    // table from the file.
                    Adapter.Update(PartsDataTable);
                    MyConn.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(String.Format("Unable to update part database:\n{0}", ex.Message), "Database Error",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    MyConn.Close();
                    LoadPartDatabase(DBDir);
                }
            }
        }

        /// <summary>
        /// Writes the values of Row, already edited in the table, to the record whose PartID was
        /// OrigPartID, so a changed PartID still finds its record. Row is only read.
        /// </summary>
        public void UpdatePartInDatabase(ref DataRow Row, string OrigPartID, string DBDir)
        {
            if (OpenPartDatabase(DBDir))
            {

                try
                {
                    string UpdateStr = "UPDATE Parts SET PartID = @PartID, PartDesc = @PartDesc, " +
                                    "NominalX = @NominalX, NominalY = @NominalY, " +
                                    "UpperLimitX = @UpperLimitX, LowerLimitX = @LowerLimitX, " +
                                    "UpperLimitY = @UpperLimitY, LowerLimitY = @LowerLimitY, " +
                                    "PictureName = @PictureName, " +
                                    "PDFFileName = @PDFFileName " +
                                    "WHERE PartID = @OldPartID";
 
                    Adapter.UpdateCommand = new OleDbCommand(UpdateStr, MyConn);

                    // Added in the same order as the SET placeholders with OldPartID last, because
                    // position decides which value fills which placeholder.
                    Adapter.UpdateCommand.Parameters.AddWithValue("@PartID", Row["PartID"].ToString());
                    Adapter.UpdateCommand.Parameters.AddWithValue("@PartDesc", Row["PartDesc"].ToString());
  
                    Adapter.UpdateCommand.Parameters.AddWithValue("@NominalX", Row["NominalX"].ToString());
                    Adapter.UpdateCommand.Parameters.AddWithValue("@NominalY", Row["NominalY"].ToString());

                    Adapter.UpdateCommand.Parameters.AddWithValue("@UpperLimitX", Row["UpperLimitX"].ToString());
                    Adapter.UpdateCommand.Parameters.AddWithValue("@LowerLimitX", Row["LowerLimitX"].ToString());

                    Adapter.UpdateCommand.Parameters.AddWithValue("@UpperLimitY", Row["UpperLimitY"].ToString());
                    Adapter.UpdateCommand.Parameters.AddWithValue("@LowerLimitY", Row["LowerLimitY"].ToString());

                    Adapter.UpdateCommand.Parameters.AddWithValue("@PictureName", Row["PictureName"].ToString());
                   
                    Adapter.UpdateCommand.Parameters.AddWithValue("@PDFFileName", Row["PDFFileName"].ToString());
                    
                    Adapter.UpdateCommand.Parameters.AddWithValue("@OldPartID", OrigPartID);


                    // UpdateCommand runs only for rows the table marks as modified, so a row whose
                    // values were never changed produces no write.
                    Adapter.Update(PartsDataTable);
                    MyConn.Close();

                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Unable to update part database:\n{0}", ex.Message), "Database Error",
                                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                    MyConn.Close();
                    LoadPartDatabase(DBDir);
                }
            }

        }

        /// <summary>
        /// Adds Row to the table and inserts it into the file. Row should come from GetNewRow,
        /// because Rows.Add rejects a row that belongs to another table.
        /// </summary>
        public void InsertPartIntoDatabase(ref DataRow Row, string DBDir)
        {
            if (OpenPartDatabase(DBDir))
            {

                try
                {
                   string InsertStr = "INSERT INTO Parts (PartID, PartDesc, NominalX, NominalY, " +
                                  "UpperLimitX, LowerLimitX, UpperLimitY, LowerLimitY, PictureName, PDFFileName) " +
                                  "VALUES (@PartID, @PartDesc, @NominalX, @NominalY, " +
                                  "@UpperLimitX, @LowerLimitX, @UpperLimitY, @LowerLimitY, @PictureName, @PDFFileName)";

                    Adapter.InsertCommand = new OleDbCommand(InsertStr, MyConn);

                    // Adding marks the row as Added, the state that Adapter.Update turns into the
                    // INSERT.
                    PartsDataTable.Rows.Add(Row);

                    Adapter.InsertCommand.Parameters.AddWithValue("@PartID", Row["PartID"].ToString());
                    Adapter.InsertCommand.Parameters.AddWithValue("@PartDesc", Row["PartDesc"].ToString());

                    Adapter.InsertCommand.Parameters.AddWithValue("@NominalX", Row["NominalX"].ToString());
                    Adapter.InsertCommand.Parameters.AddWithValue("@NominalY", Row["NominalY"].ToString());

                    Adapter.InsertCommand.Parameters.AddWithValue("@UpperLimitX", Row["UpperLimitX"].ToString());
                    Adapter.InsertCommand.Parameters.AddWithValue("@LowerLimitX", Row["LowerLimitX"].ToString());

                    Adapter.InsertCommand.Parameters.AddWithValue("@UpperLimitY", Row["UpperLimitY"].ToString());
                    Adapter.InsertCommand.Parameters.AddWithValue("@LowerLimitY", Row["LowerLimitY"].ToString());

                    Adapter.InsertCommand.Parameters.AddWithValue("@PictureName", Row["PictureName"].ToString());
                    Adapter.InsertCommand.Parameters.AddWithValue("@PDFFileName", Row["PDFFileName"].ToString());
 
                    Adapter.Update(PartsDataTable);
                    MyConn.Close();

                }
                catch (Exception ex)
                {
                    MessageBox.Show(String.Format("Unable to update part database:\n{0}", ex.Message), "Database Error",
                                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    MyConn.Close();
                    LoadPartDatabase(DBDir);
                }
            }

        }

        /// <summary>
        /// Appends each row's PartID and PictureName without clearing the lists first. When both
        /// lists start empty, position i in each matches row i, the index that GetRowData and
        /// DeletePartFromDatabase expect. When UpdateDB is true, the table is reloaded from the
        /// file first.
        /// </summary>
        public void CreatePartIDList(ref ArrayList Names, ref ArrayList PictureNames, Boolean UpdateDB, string DBDir)
        {
 
            if (UpdateDB)
            {
                LoadPartDatabase(DBDir);
            }

            for (int i = 0; i < PartsDataTable.Rows.Count; i++)
            {
                Names.Add(PartsDataTable.Rows[i]["PartID"].ToString());
                PictureNames.Add(PartsDataTable.Rows[i]["PictureName"].ToString());

            }
        }



        /// <summary>
        /// Returns the live table row, so edits made through it change the table and are later sent
        /// by UpdatePartInDatabase. A negative Index gives null, and an index past the last row
        /// throws.
        /// </summary>
        public void GetRowData(int Index, out DataRow Row)
        {

            if (Index >= 0)
            {
                Row = PartsDataTable.Rows[Index];
                return;
            }

            Row = null;
        }

        /// <summary>
        /// Creates a detached row with the Parts columns; it joins the table only in
        /// InsertPartIntoDatabase.
        /// </summary>
        public void GetNewRow(out DataRow Row)
        {
            Row = PartsDataTable.NewRow();
        }

        /// <summary>
        /// Compares PartID as exact, case-sensitive text against every row in the table. A row
        /// already in the table matches itself, so checking an edited existing row returns true.
        /// </summary>
        public Boolean IsDuplicatePartName(ref DataRow Row)
        {
            for (int i = 0; i < PartsDataTable.Rows.Count; i++)            {

                if (PartsDataTable.Rows[i]["PartID"].ToString() == Row["PartID"].ToString())
                {
                    return true;
                }

            }
            return false;
        }


    }
}
