/*
 * Lets the current user keep named sets of search settings for a DetailInquiryForm in the company
 * database, and save, load or delete them by name. Every database step builds a command on a fresh
 * company connection, binds the user id and usually the name, and runs a SQL script looked up
 * under a name prefixed with "FavoritesForm.". The two-step handlers reuse one command, swapping
 * its text between scripts. The combo box holds the user's saved names and whatever name is typed,
 * and each button acts on it. Save writes the inquiry's current settings, then runs Select, which
 * copies the chosen set back into the inquiry, marks it as the inquiry's favourite and closes the
 * form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Tamersoft.DexToNET;
using Tamersoft.DexToNET.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Tamersoft.DexToNET.Controls;
using System.Data.SqlClient;
using System.Data;
using DevExpress.XtraEditors;
using GP = LannoTro.GPFramework;

namespace LannoTro.AA
{
    /// <summary>
    /// MDI child form opened with the inquiry form it serves. It keeps no saved data of its own
    /// beyond the combo list, which it reloads from the database after each change.
    /// </summary>
    public class FavoritesForm : DexMDIChildForm
    {
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// FillFavorites refills its item list from the database. Its EditValue carries the typed
        /// or picked name that Save, Remove and Select all act on.
        /// </summary>
        private DevExpress.XtraEditors.ComboBoxEdit cmbEdtName;
        private System.Windows.Forms.Button btnSelect;
        private Label lblCurrent;
        /// <summary>
        /// Shows the inquiry's favourite when the form opens. Remove blanks it when the removed
        /// name matches it; nothing else here changes it.
        /// </summary>
        private TextBox txtName;
        /// <summary>
        /// Inquiry form whose _Favorite, GetSearchData and SetSearchData this form uses. The
        /// constructor sets it once and nothing replaces it.
        /// </summary>
        DetailInquiryForm DetInqForm;
        
        /// <summary>
        /// InitializeComponent has to run first, since it creates txtName and the combo box that
        /// the next two steps use.
        /// </summary>
        public FavoritesForm(DetailInquiryForm DIForm)        {
            InitializeComponent();
            DetInqForm = DIForm;
            txtName.Text = DetInqForm._Favorite;
            FillFavorites();
        }

        /// <summary>
        /// Reloads the combo list with the first column of every row that the GetNameByUser script
        /// returns for the current user. The items are cleared before querying, so repeated calls
        /// never duplicate names and a failed query leaves the list empty rather than stale. Errors
        /// are shown in a message box and not rethrown.
        /// </summary>
        private void FillFavorites()
        {
            GP.GPSession session = ThisApplication.GPSession;
            GP.Company company = session.CurrentCompany;
            IDbDataParameter parameter;

            StringBuilder sql = new StringBuilder(0x7fff);
            cmbEdtName.Properties.Items.Clear();
            try
            {
                using (IDbConnection cnn = company.CreateConnection())
                {
                    using (IDbCommand cmd = cnn.CreateCommand())
                    {
                        cmd.CommandTimeout = 120;
                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@USERID";
                        parameter.DbType = System.Data.DbType.String;
                        parameter.Size = 15;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = session.CurrentUser.Id;

                        sql.Append(GetSql("GetNameByUser"));
                        cmd.CommandText = sql.ToString();
                        IDataAdapter adapter = session.CreateAdapter(cmd);
                        DataSet ds = new DataSet();
                        adapter.Fill(ds);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // DBNull.ToString() gives an empty string, so a null first column
                                // becomes an empty item rather than an error.
                                cmbEdtName.Properties.Items.Add(row[0].ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DexMessageBox.Show(this.HostApplication, "Unhandled Exception: " + ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }           

        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without saving; anything Save or Remove already wrote stays in the database.
            Close();
        }
        /// <summary>
        /// Every script is requested under "FavoritesForm." plus the short name, so "GetCntByName"
        /// is looked up as "FavoritesForm.GetCntByName".
        /// </summary>
        private string GetSql(string scriptName)
        {
            return ThisApplication.GetSql("FavoritesForm." + scriptName);
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Trim makes a blank or spaces-only name fail this check, so nothing is queried for
            // it.
            if (cmbEdtName.EditValue.ToString().Trim() == String.Empty)
            {
                MessageBox.Show("Please enter a name.");
                return;
            }
            GP.GPSession session = ThisApplication.GPSession;
            GP.Company company = session.CurrentCompany;
            IDbDataParameter parameter;

            StringBuilder sql = new StringBuilder(0x7fff);
            try
            {
                using (IDbConnection cnn = company.CreateConnection())
                {
                    using (IDbCommand cmd = cnn.CreateCommand())
                    {
                        cmd.CommandTimeout = 120;
                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@USERID";
                        parameter.DbType = System.Data.DbType.String;
                        parameter.Size = 15;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = session.CurrentUser.Id;

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@NAME";
                        parameter.DbType = System.Data.DbType.String;
                        parameter.Size = 31;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = cmbEdtName.EditValue.ToString().Trim();

                        // The count decides further down between UpdateRecord and InsertRecord, so
                        // a name the count script reports as existing is rewritten rather than
                        // added again.
                        sql.Append(GetSql("GetCntByName"));
                        cmd.CommandText = sql.ToString();

                        // ExecuteScalar's first value goes through its string form into a short. A
                        // null result or a count above 32767 throws here and lands in the catch
                        // before anything is written.
                        short result = Int16.Parse(cmd.ExecuteScalar().ToString());
                        // Emptying the builder lets the next script replace the count query text
                        // instead of being appended to it.
                        sql = sql.Remove(0, sql.Length);

                        // The write binds a larger parameter set, so the count query's two
                        // parameters are dropped and @USERID and @NAME are added again below.
                        cmd.Parameters.Clear();

                        // Only the first row of the inquiry's search table is saved. An empty
                        // table or a missing column throws inside the try, so nothing is written
                        // and the error is shown.
                        DataTable SearchTable = DetInqForm.GetSearchData();

                        cmd.CommandTimeout = 120;
                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@USERID";
                        parameter.DbType = System.Data.DbType.String;
                        parameter.Size = 15;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = session.CurrentUser.Id;

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@NAME";
                        parameter.DbType = System.Data.DbType.String;
                        parameter.Size = 31;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = cmbEdtName.EditValue.ToString().Trim();

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@WORK";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        // Each setting is bound straight from row 0, so a DBNull cell reaches the
                        // script as a database null.
                        parameter.Value = SearchTable.Rows[0]["WORK"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@OPEN1";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["OPEN1"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@HISTORY";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["HISTORY"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@RevenueCB";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["RevenueCB"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@ExpenseCB";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["ExpenseCB"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@CashCB";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["CashCB"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@DateAllorRangeGB";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["DateAllorRangeGB"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@From_Date";
                        // The date bounds are typed DateTime, the mode flags Int16, and the
                        // descriptions and project ids String with no Size set, leaving their
                        // length to the provider.
                        parameter.DbType = System.Data.DbType.DateTime;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["From_Date"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@TODATE";
                        parameter.DbType = System.Data.DbType.DateTime;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["TODATE"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@AccountAllorRange";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["AccountAllorRange"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@From_Account_Description";
                        parameter.DbType = System.Data.DbType.String;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["From_Account_Description"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@To_Account_Description";
                        parameter.DbType = System.Data.DbType.String;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["To_Account_Description"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@ProjectIDAllorRange";
                        parameter.DbType = System.Data.DbType.Int16;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["ProjectIDAllorRange"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@From_ProjectID";
                        parameter.DbType = System.Data.DbType.String;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["From_ProjectID"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@To_ProjectID";
                        parameter.DbType = System.Data.DbType.String;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["To_ProjectID"];

                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@GridViewSettings";
                        parameter.DbType = System.Data.DbType.String;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = SearchTable.Rows[0]["GridViewSettings"];


                        int rowsAffected;
                        // Example: a count of 1 for the name runs UpdateRecord, and a count of 0
                        // runs InsertRecord. Both scripts use the same bound parameters.
                        if (result > 0)
                        {
                            
                            sql.Append(GetSql("UpdateRecord"));
                            cmd.CommandText = sql.ToString();
                            rowsAffected = cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            
                            sql.Append(GetSql("InsertRecord"));
                            cmd.CommandText = sql.ToString();
                            rowsAffected = cmd.ExecuteNonQuery();
                        }
                        // The list is reloaded so a newly inserted name appears. The confirmation
                        // shows before the Select step runs.
                        FillFavorites();
                        MessageBox.Show("Saved Successfully.");
                    }
                }
                // Runs only when every step above succeeded, after the save connection has been
                // disposed. Select opens its own connection, re-reads the saved set, makes it the
                // inquiry's favourite and closes this form.
                btnSelect_Click(sender, e);
                
            }
            catch (Exception ex)
            {
                DexMessageBox.Show(this.HostApplication, "Unhandled Exception: " + ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }           
        }

        /// <summary>
        /// Deletes the named set for the current user after confirming it exists. If that name was
        /// the current favourite, it then clears the display and the inquiry's _Favorite. The empty
        /// check compares the untrimmed value, so a spaces-only name passes it and is looked up as
        /// an empty name.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if ((cmbEdtName.EditValue.ToString()) == String.Empty)
            {
                MessageBox.Show("Please select a name.");
                return;
            }
            GP.GPSession session = ThisApplication.GPSession;
            GP.Company company = session.CurrentCompany;
            IDbDataParameter parameter;

            StringBuilder sql = new StringBuilder(0x7fff);
            try
            {
                using (IDbConnection cnn = company.CreateConnection())
                {
                    using (IDbCommand cmd = cnn.CreateCommand())
                    {
                        cmd.CommandTimeout = 120;
                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@USERID";
                        parameter.DbType = System.Data.DbType.String;
                        parameter.Size = 15;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = session.CurrentUser.Id;
                        cmd.CommandTimeout = 120;
                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@NAME";
                        parameter.DbType = System.Data.DbType.String;
                        parameter.Size = 31;
                        cmd.Parameters.Add(parameter);
                        // The name bound for the delete is the edit value, as the checks and the
                        // current-name comparison below use.
                        parameter.Value = cmbEdtName.EditValue.ToString().Trim();

                        sql.Append(GetSql("GetCntByUserAndName"));
                        cmd.CommandText = sql.ToString();

                        // A zero count stops here with a message. The return inside the using
                        // blocks still disposes the command and the connection.
                        short result = Int16.Parse(cmd.ExecuteScalar().ToString());
                        
                        if(result == 0)
                        {
                            MessageBox.Show("This name doesn't exist.");
                            return;
                        }

                        sql = sql.Remove(0, sql.Length);
                        // The delete reuses the command with @USERID and @NAME still bound, so
                        // only the text changes.
                        sql.Append(GetSql("DeleteByUserAndName"));
                        cmd.CommandText = sql.ToString();

                        int rowsAffected = cmd.ExecuteNonQuery();
                        // Both sides are trimmed, so removing "Q1 " while "Q1" is current still
                        // clears the current favourite.
                        if (cmbEdtName.EditValue.ToString().Trim() == txtName.Text.Trim())
                        {
                            txtName.Text = String.Empty;
                            DetInqForm._Favorite = String.Empty;
                        }
                        // The typed name is blanked, so the next action needs a new entry, and the
                        // list is reloaded without the deleted name.
                        cmbEdtName.EditValue = String.Empty;
                        FillFavorites();
                        MessageBox.Show("Removed Successfully.");
                    }
                }
            }
            catch (Exception ex)
            {
                DexMessageBox.Show(this.HostApplication, "Unhandled Exception: " + ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }           
        }

        /// <summary>
        /// Loads a saved set into the inquiry. It checks the name exists with GetCntByName, sets it
        /// as the inquiry's favourite, fetches the settings with FetchSearch and passes the first
        /// result table to SetSearchData before closing. Save also calls it directly with its own
        /// sender and event args.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            if ((cmbEdtName.EditValue.ToString()) == String.Empty)
            {
                MessageBox.Show("Please select a name.");
                return;
            }
            GP.GPSession session = ThisApplication.GPSession;
            GP.Company company = session.CurrentCompany;
            IDbDataParameter parameter;

            StringBuilder sql = new StringBuilder(0x7fff);
            try
            {
                using (IDbConnection cnn = company.CreateConnection())
                {
                    using (IDbCommand cmd = cnn.CreateCommand())
                    {
                        cmd.CommandTimeout = 120;
                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@USERID";
                        parameter.DbType = System.Data.DbType.String;
                        parameter.Size = 15;
                        cmd.Parameters.Add(parameter);
                        parameter.Value = session.CurrentUser.Id;
                        
                        cmd.CommandTimeout = 120;
                        parameter = cmd.CreateParameter();
                        parameter.ParameterName = "@NAME";
                        parameter.DbType = System.Data.DbType.String;
                        // No Size is set on this @NAME, so its length is left to the provider.
                        cmd.Parameters.Add(parameter);
                        parameter.Value = cmbEdtName.EditValue.ToString().Trim();

                        sql.Append(GetSql("GetCntByName"));
                        cmd.CommandText = sql.ToString();

                        short result = Int16.Parse(cmd.ExecuteScalar().ToString());

                        if (result == 0)
                        {
                            MessageBox.Show("This name doesn't exist.");
                            return;
                        }

                        // The inquiry's current favourite is set only once the name is found. It
                        // stays set even if the fetch below fails.
                        DetInqForm._Favorite = cmbEdtName.EditValue.ToString().Trim();
                        sql = sql.Remove(0, sql.Length);
                        sql.Append(GetSql("FetchSearch"));
                        cmd.CommandText = sql.ToString();

                        IDataAdapter adapter = session.CreateAdapter(cmd);
                        DataSet ds = new DataSet();
                        adapter.Fill(ds);
                        // SetSearchData gets the whole first table. Close runs only after it
                        // returns, so a failure there leaves this form open with the error shown.
                        DetInqForm.SetSearchData(ds.Tables[0]);
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                DexMessageBox.Show(this.HostApplication, "Unhandled Exception: " + ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }           
        }
        /// <summary>
        /// Builds the controls and places the current-name box, the name combo and their labels on
        /// a bordered panel. It wires the Remove, Save, Select and Cancel buttons to their
        /// handlers. The combo starts with an empty EditValue, so the empty checks fail until a
        /// name is typed or picked.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblCurrent = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.cmbEdtName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEdtName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(7, 34);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(105, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Select / Enter a Link";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblCurrent);
            this.panel1.Controls.Add(this.txtName);
            this.panel1.Controls.Add(this.cmbEdtName);
            this.panel1.Controls.Add(this.lblName);
            this.panel1.Location = new System.Drawing.Point(7, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(438, 60);
            this.panel1.TabIndex = 2;
            this.panel1.Tag = "Clear";
            // 
            // lblCurrent
            // 
            this.lblCurrent.AutoSize = true;
            this.lblCurrent.Location = new System.Drawing.Point(7, 9);
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.Size = new System.Drawing.Size(116, 13);
            this.lblCurrent.TabIndex = 3;
            this.lblCurrent.Text = "Currently Selected Link";
            // 
            // txtName
            // 
            this.txtName.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.txtName.Location = new System.Drawing.Point(143, 6);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(251, 20);
            this.txtName.TabIndex = 0;
            this.txtName.TabStop = false;
            // 
            // cmbEdtName
            // 
            this.cmbEdtName.EditValue = "";
            this.cmbEdtName.Location = new System.Drawing.Point(143, 31);
            this.cmbEdtName.Name = "cmbEdtName";
            this.cmbEdtName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbEdtName.Size = new System.Drawing.Size(251, 20);
            this.cmbEdtName.TabIndex = 1;
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(127, 68);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(208, 68);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(370, 68);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(289, 68);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 23);
            this.btnSelect.TabIndex = 4;
            this.btnSelect.Text = "Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // FavoritesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 123);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnRemove);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FavoritesForm";
            this.Text = "Favorites";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbEdtName.Properties)).EndInit();
            this.ResumeLayout(false);

        }        
    }
}
