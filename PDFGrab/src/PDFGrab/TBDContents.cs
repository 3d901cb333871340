/*
 * Holds one SQL Server session for a SID and runs the calls PDFProcess needs: preparing, locking
 * and counting through the prep procedure, row inserts, loads, template and file name lookups, a
 * language query and a protocol log. checkConnection must succeed first, because it creates the
 * single SqlConnection that every other method opens and closes around its own command. Results
 * come back mainly through shared fields (rc, errmsg, unm, langBO, templs, langs), so callers read
 * rc after a call. Most methods return 0 even when the procedure reports an error. Any exception
 * goes through ClearAll, which also drops templs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


using WiseSpace;

using PDFEdit;


namespace PDFGrab
{
    public class TBDContents
    {
        /// <summary>
        /// Server and catalog for the connection string built in checkConnection.
        /// </summary>
        public string DATABASE = "tbd";
        public string SERVER = "dbhost.example";

        public string COMMAND_PREP = "tbd.asktex.CONTENTS_PREP";
        public string COMMAND_CNTLOAD = "tbd.asktex.CONTENTS_LOAD";
        public string COMMAND_TEMPLS = "tbd.asktex.CONTENTS_GET_TEMPLS";
        public string COMMAND_CONTENTS_FILENAME = "tbd.asktex.CONTENTS_FILENAME"; 

        public string userName = null;
        public string userPass = null;

        /// <summary>
        /// Outcome of the last call. rc is the procedure's return value, or -1 after ClearAll.
        /// </summary>
        public int rc;
        public string errmsg;

        public string langBO;

        public string jname;

        public string sid;

        /// <summary>
        /// Output of the prep procedure, used as the input to getTempls.
        /// </summary>
        public int unm = 0;
        public TemplContentList templs = null;

        public List<string> langs=null;

        /// <summary>
        /// Created by checkConnection and reused by every method. It is kept closed between calls,
        /// which LOG and the methods that open it unconditionally rely on.
        /// </summary>
        public SqlConnection connection = null;
        public string cnnstr = null;

        public TBDContents()
        { }

        /// <summary>
        /// Builds a SQL-authentication connection string, with null settings becoming empty
        /// strings. It checks the connection by opening and closing it once. Returns 0 on success
        /// or -1 after ClearAll, and the connection object is kept for later calls either way.
        /// </summary>
        public int checkConnection()
        {
            int ret = 0;
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = SERVER ?? "";
            builder.InitialCatalog = DATABASE ?? "";
            builder.UserID = userName ?? "";
            builder.Password = userPass ?? "";
            cnnstr = builder.ConnectionString;
            try
            {
                connection = new SqlConnection(cnnstr);
                connection.Open();
                connection.Close();
            }
            catch (Exception ex)
            {
                ClearAll(ex.Message);
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Loads active languages ordered by weight, highest first, into langs. Returns 0 or -1. A
        /// failure runs ClearAll, so templs and unm are lost as well.
        /// </summary>
        public int getLanguages()
        {
            int ret = 0;
            try
            {
                connection.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                cmd.CommandText = "select asksrv.LANGUAGE.language from asksrv.LANGUAGE where actual > 0 order by weight desc";
                DataTable tbl;
                using (SqlDataReader sqlReader = cmd.ExecuteReader())
                {
                    tbl = new DataTable();
                    tbl.Load(sqlReader);
                }


                // The reader is disposed before this point, and the table holds the rows.
                setLanguageList(tbl);                

                connection.Close();
            }
            catch (Exception ex)
            {
                ClearAll(ex.Message);
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Replaces langs with the first column of each row. A DBNull value converts to an empty
        /// string.
        /// </summary>
        public void setLanguageList(DataTable tbl)
        {
            langs = new List<string>();
            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                string lang;
                Object[] fl = tbl.Rows[i].ItemArray;
                lang = Convert.ToString(fl[0]);
                langs.Add(lang);
            }

        }

        /// <summary>
        /// Calls the prep procedure with the given mode and copies UNM, LangBO, errmsg and RC into
        /// fields. Returns 0 even when rc is non-zero, so callers check both, as Run does for
        /// "LOCK". Returns -1 only on an exception.
        /// </summary>
        public int prepSID(string mode)
        {
            int ret = 0;
            try
            {
                connection.Open();

                SqlCommand sqlCommand = setCommandPrep(mode);
                
                sqlCommand.ExecuteNonQuery();

                // Output and return values are read only after ExecuteNonQuery has completed.
                unm = Convert.ToInt32(sqlCommand.Parameters["@UNM"].Value);
                langBO = Convert.ToString(sqlCommand.Parameters["@LangBO"].Value);
                errmsg = Convert.ToString(sqlCommand.Parameters["@errmsg"].Value);
                rc = Convert.ToInt32(sqlCommand.Parameters["@RC"].Value);

                sqlCommand.Dispose();

                connection.Close();


            }
            catch (Exception ex)
            {
                ClearAll(ex.Message);
                ret = -1;
            }
            return ret;
        }


        /// <summary>
        /// Loads templs for the current unm, which must come from an earlier prep call. Returns 0,
        /// -2 when the procedure's rc is non-zero (templs is still rebuilt from any returned rows),
        /// or -1 with templs null after an exception.
        /// </summary>
        public int getTempls()
        {
            int ret = 0;
            try
            {
                // Opens only when needed, unlike prepSID, so a connection left open does not throw
                // here.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }

                SqlCommand sqlCommand = setCommandGetTempls(unm);

                DataTable tbl;
                using (SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    tbl = new DataTable();
                    tbl.Load(sqlReader);
                }

                setTemplContentsList(tbl);

                // Output parameters are filled only once the reader is closed, which is why they
                // are read after the using block.
                errmsg = Convert.ToString(sqlCommand.Parameters["@errmsg"].Value);
                rc = Convert.ToInt32(sqlCommand.Parameters["@RC"].Value);

                sqlCommand.Dispose();

                connection.Close();

                if (rc != 0)
                {
                    ret = -2;
                }

            }
            catch (Exception ex)
            {
                ClearAll(ex.Message);
                ret = -1;
            }
            return ret;
        }

        public string GetFNameByUNM(int id)
        {
            string fname = "";

            try
            {
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                SqlCommand sqlCommand = setCommandGetFName(id);

                DataTable tbl;
                using (SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    tbl = new DataTable();
                    tbl.Load(sqlReader);
                }

                fname = Convert.ToString(sqlCommand.Parameters["@Fname"].Value);

                errmsg = Convert.ToString(sqlCommand.Parameters["@errmsg"].Value);
                rc = Convert.ToInt32(sqlCommand.Parameters["@RC"].Value);

                sqlCommand.Dispose();

                connection.Close();

                if (rc != 0)
                {
                    fname = "";
                }

            }
            catch (Exception ex)
            {
                ClearAll(ex.Message);
                fname = "";
            }

            return fname;
        }

        /// <summary>
        /// Builds a new list with one item per row, in the order returned. A DBNull weight makes
        /// Convert.ToInt32 throw, which getTempls catches before templs is assigned.
        /// </summary>
        private void setTemplContentsList(DataTable tbl)
        {
            this.templs = new TemplContentList();

            
            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                TemplContentItem itm;
                DataRow row = tbl.Rows[i];

                itm = new TemplContentItem(
                    Convert.ToInt32(row["weight"]),
                    Convert.ToString(row["ID_templ"]),
                    Convert.ToString(row["elements_Sequence"]),
                    Convert.ToString(row["author_templ"]),
                    Convert.ToString(row["author_param"]),
                    Convert.ToString(row["header_templ"]),
                    Convert.ToString(row["header_param"]),
                    Convert.ToString(row["page_templ"]),
                    Convert.ToString(row["page_param"]),
                    Convert.ToString(row["ignor_templ"]),
                    Convert.ToString(row["ignor_param"])
                    );
                this.templs.AddNew(itm);

            }

        }

        /// <summary>
        /// Builds the template procedure call: UNM in, errmsg out (up to 250 characters), and RC as
        /// the return value.
        /// </summary>
        private SqlCommand setCommandGetTempls(int unm)
        {
            SqlCommand sqlCommand = new SqlCommand();

            sqlCommand.Connection = connection;

            sqlCommand.CommandText = COMMAND_TEMPLS;
            sqlCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter parameter = new SqlParameter("@UNM", SqlDbType.Int);
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = unm;
            sqlCommand.Parameters.Add(parameter);

            parameter = new SqlParameter("@errmsg", SqlDbType.VarChar, 250);
            parameter.Direction = ParameterDirection.Output;
            sqlCommand.Parameters.Add(parameter);

            parameter = new SqlParameter("@RC", SqlDbType.Int);
            parameter.Direction = ParameterDirection.ReturnValue;
            sqlCommand.Parameters.Add(parameter);

            return sqlCommand;
        }



        /// <summary>
        /// Builds the file name lookup call for a UNM, with Fname, SID and errmsg as outputs and RC
        /// as the return value.
        /// </summary>
        private SqlCommand setCommandGetFName(int unm)
        {
            SqlCommand sqlCommand = new SqlCommand();

            sqlCommand.Connection = connection;

            sqlCommand.CommandText = COMMAND_CONTENTS_FILENAME;
            sqlCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter parameter = new SqlParameter("@UNM", SqlDbType.Int);
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = unm;
            sqlCommand.Parameters.Add(parameter);

            parameter = new SqlParameter("@Fname", SqlDbType.VarChar, 250);
            parameter.Direction = ParameterDirection.Output;
            sqlCommand.Parameters.Add(parameter);

            parameter = new SqlParameter("@SID", SqlDbType.VarChar, 250);
            parameter.Direction = ParameterDirection.Output;
            sqlCommand.Parameters.Add(parameter);

            parameter = new SqlParameter("@errmsg", SqlDbType.VarChar, 250);
            parameter.Direction = ParameterDirection.Output;
            sqlCommand.Parameters.Add(parameter);

            parameter = new SqlParameter("@RC", SqlDbType.Int);
            parameter.Direction = ParameterDirection.ReturnValue;
            sqlCommand.Parameters.Add(parameter);

            return sqlCommand;
        }


        /// <summary>
        /// Builds the prep call for this.sid. UNM, LangBO and errmsg are outputs, and RC is the
        /// return value that prepSID reads.
        /// </summary>
        private SqlCommand setCommandPrep(string mode)
        {
            String m = mode;
            // In EXP mode the suffix is appended once. "LOCK" becomes "LOCK\EXP", while a mode
            // that already contains "EXP" is left unchanged.
            if (Program.programConfig.sets.exp && m.IndexOf("EXP") < 0)
            {
                m += @"\EXP";
            }

            SqlCommand sqlCommand = new SqlCommand();

            sqlCommand.Connection = connection;

            sqlCommand.CommandText = this.COMMAND_PREP;
            sqlCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter parameterSID = new SqlParameter("@SID", SqlDbType.VarChar, 12);
            parameterSID.Direction = ParameterDirection.Input;
            parameterSID.Value = this.sid;
            sqlCommand.Parameters.Add(parameterSID);

            SqlParameter parameterMode = new SqlParameter("@mode", SqlDbType.VarChar, 20);
            parameterMode.Direction = ParameterDirection.Input;
            parameterMode.Value = m;
            sqlCommand.Parameters.Add(parameterMode);

            SqlParameter parameterUNM = new SqlParameter("@UNM", SqlDbType.Int);
            parameterUNM.Direction = ParameterDirection.Output;
            sqlCommand.Parameters.Add(parameterUNM);

            SqlParameter parameterLangBO = new SqlParameter("@LangBO", SqlDbType.VarChar, 20);
            parameterLangBO.Direction = ParameterDirection.Output;
            sqlCommand.Parameters.Add(parameterLangBO);

            SqlParameter parametererrmsg = new SqlParameter("@errmsg", SqlDbType.VarChar, 200);
            parametererrmsg.Direction = ParameterDirection.Output;
            sqlCommand.Parameters.Add(parametererrmsg);

            SqlParameter parameterRC = new SqlParameter("@RC", SqlDbType.Int);
            parameterRC.Direction = ParameterDirection.ReturnValue;
            sqlCommand.Parameters.Add(parameterRC);

            return sqlCommand;
        }

        /// <summary>
        /// Calls the load procedure with only this.sid and a null mode, so num and wItem are not
        /// sent. Only errmsg and rc are updated. Returns 0 or -1.
        /// </summary>
        public int insertRecLoad(int num, WiseSpace.Wise.out_elt wItem)
        {
            int ret = 0;
            try
            {
                this.connection.Open();
                SqlCommand sqlCommand = new SqlCommand();

                sqlCommand.Connection = connection;

                sqlCommand.CommandText = this.COMMAND_CNTLOAD;
                sqlCommand.CommandType = CommandType.StoredProcedure;

                SqlParameter parameterSID = new SqlParameter("@SID", SqlDbType.VarChar, 12);
                parameterSID.Direction = ParameterDirection.Input;
                parameterSID.Value = this.sid;
                sqlCommand.Parameters.Add(parameterSID);

                SqlParameter parameterMode = new SqlParameter("@mode", SqlDbType.VarChar, 20);
                parameterMode.Direction = ParameterDirection.Input;
                parameterMode.Value = DBNull.Value;
                sqlCommand.Parameters.Add(parameterMode);

                SqlParameter parametererrmsg = new SqlParameter("@errmsg", SqlDbType.VarChar, 200);
                parametererrmsg.Direction = ParameterDirection.Output;
                sqlCommand.Parameters.Add(parametererrmsg);

                SqlParameter parameterRC = new SqlParameter("@RC", SqlDbType.Int);
                parameterRC.Direction = ParameterDirection.ReturnValue;
                sqlCommand.Parameters.Add(parameterRC);


                sqlCommand.ExecuteNonQuery();

                this.errmsg = Convert.ToString(sqlCommand.Parameters["@errmsg"].Value);
                this.rc = Convert.ToInt32(sqlCommand.Parameters["@RC"].Value);

                sqlCommand.Dispose();

                this.connection.Close();

            }
            catch (Exception ex)
            {
                ClearAll(ex.Message);
                ret = -1;
            }
            return ret;
        }


        /// <summary>
        /// Sends one row with mode "Rec_Ins", or a defect with mode "BRAK" when wItem is null. It
        /// updates unm, langBO, errmsg and rc from the outputs. Returns -1 only on an exception.
        /// </summary>
        public int insertRecord(int num, WiseSpace.Wise.out_elt wItem)
        {
            int ret = 0;
            try
            {
                this.connection.Open();
                SqlCommand sqlCommand = new SqlCommand();

                sqlCommand.Connection = connection;

                sqlCommand.CommandText = this.COMMAND_PREP;
                sqlCommand.CommandType = CommandType.StoredProcedure;

                SqlParameter parameterSID = new SqlParameter("@SID", SqlDbType.VarChar, 12);
                parameterSID.Direction = ParameterDirection.Input;
                parameterSID.Value = this.sid;
                sqlCommand.Parameters.Add(parameterSID);

                SqlParameter parameterMode = new SqlParameter("@mode", SqlDbType.VarChar, 20);
                parameterMode.Direction = ParameterDirection.Input;
                parameterMode.Value = (wItem == null) ? "BRAK" : "Rec_Ins";
                if (Program.programConfig.sets.exp)
                {
                    // Value is typed object, so += concatenates strings. In EXP mode this gives
                    // "Rec_Ins\EXP" or "BRAK\EXP".
                    parameterMode.Value += @"\EXP";
                }
                sqlCommand.Parameters.Add(parameterMode);

                SqlParameter parameterUNM = new SqlParameter("@UNM", SqlDbType.Int);
                parameterUNM.Direction = ParameterDirection.Output;
                sqlCommand.Parameters.Add(parameterUNM);

                SqlParameter parameterLangBO = new SqlParameter("@LangBO", SqlDbType.VarChar, 20);
                parameterLangBO.Direction = ParameterDirection.Output;
                sqlCommand.Parameters.Add(parameterLangBO);

                SqlParameter parametererrmsg = new SqlParameter("@errmsg", SqlDbType.VarChar, 200);
                parametererrmsg.Direction = ParameterDirection.Output;
                sqlCommand.Parameters.Add(parametererrmsg);

                // For a defect call the procedure gets no @num or field parameters.
                if (wItem != null)
                {
                    SqlParameter parameternum = new SqlParameter("@num", SqlDbType.Int);
                    parameternum.Direction = ParameterDirection.Input;
                    parameternum.Value = num;
                    sqlCommand.Parameters.Add(parameternum);

                    SqlParameter parameterf001 = new SqlParameter("@f001", SqlDbType.VarChar, 2000);
                    parameterf001.Direction = ParameterDirection.Input;
                    parameterf001.Value = wItem.Author.Text;
                    sqlCommand.Parameters.Add(parameterf001);

                    SqlParameter parameterf021 = new SqlParameter("@f021", SqlDbType.VarChar, 510);
                    parameterf021.Direction = ParameterDirection.Input;
                    parameterf021.Value = wItem.Header.Text;
                    sqlCommand.Parameters.Add(parameterf021);

                    SqlParameter parameterf043 = new SqlParameter("@f043", SqlDbType.VarChar, 200);
                    parameterf043.Direction = ParameterDirection.Input;
                    parameterf043.Value = wItem.Page.Text;
                    sqlCommand.Parameters.Add(parameterf043);

                    SqlParameter parameterf141 = new SqlParameter("@f141", SqlDbType.VarChar, 20);
                    parameterf141.Direction = ParameterDirection.Input;
                    parameterf141.Value = wItem.Lang;
                    sqlCommand.Parameters.Add(parameterf141);

                    // The superheader goes to @fchp, with the same width as the author field.
                    SqlParameter parameterfchp = new SqlParameter("@fchp", SqlDbType.VarChar, 2000);
                    parameterfchp.Direction = ParameterDirection.Input;
                    parameterfchp.Value = wItem.SuperHeader.Text;
                    sqlCommand.Parameters.Add(parameterfchp);
                }

                SqlParameter parameterRC = new SqlParameter("@RC", SqlDbType.Int);
                parameterRC.Direction = ParameterDirection.ReturnValue;
                sqlCommand.Parameters.Add(parameterRC);


                sqlCommand.ExecuteNonQuery();

                this.unm = Convert.ToInt32(sqlCommand.Parameters["@UNM"].Value);
                this.langBO = Convert.ToString(sqlCommand.Parameters["@LangBO"].Value);
                this.errmsg = Convert.ToString(sqlCommand.Parameters["@errmsg"].Value);
                this.rc = Convert.ToInt32(sqlCommand.Parameters["@RC"].Value);

                sqlCommand.Dispose();

                this.connection.Close();

            }
            catch (Exception ex)
            {
                ClearAll(ex.Message);
                ret = -1;
            }
            return ret;
        }


        /// <summary>
        /// Common failure state: the shared connection is closed for the next call, rc is -1, the
        /// message is kept, and unm, langBO and templs are dropped, so a later getTempls or Run
        /// needs templs reloaded.
        /// </summary>
        private void ClearAll(string msg)
        {
            if (connection != null) connection.Close();
            errmsg = msg;
            unm = 0;
            langBO = "";
            rc = -1;
            templs = null;
        }

        /// <summary>
        /// Adds one protocol row for this.sid under method id 67, with null texts stored as empty
        /// strings. Failures are only shown in a message box. They skip ClearAll, so rc, errmsg and
        /// templs keep their values.
        /// </summary>
        public void LOG(int idError, string p1, string p2, string comment)
        {
            try
            {
                String query = "insert into asktex.CONTENTS_GRAB_PROTOCOL (f050, id_method, id_error, p1, p2, p_text) " +
                      "values (@sid, 67, @idError, @p1, @p2, @comment)";

                // Open throws if the connection is already open, so callers must have closed it,
                // as the other methods do on exit.
                this.connection.Open();

                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandText = query;
                command.Parameters.AddWithValue("@sid", this.sid ?? "");
                command.Parameters.AddWithValue("@idError", idError);
                command.Parameters.AddWithValue("@p1", p1 ?? "");
                command.Parameters.AddWithValue("@p2", p2 ?? "");
                command.Parameters.AddWithValue("@comment", comment ?? "");
                command.ExecuteReader();

                this.connection.Close();
                return;
            }
            catch (Exception ex)
            {
                if (this.connection != null) this.connection.Close();
                MessageBox.Show(ex.Message);
            }

        }

    }
}
