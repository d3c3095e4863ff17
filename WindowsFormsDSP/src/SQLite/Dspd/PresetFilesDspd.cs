/*
 * Stores DSP preset files in an SQLite table: file name, content blob, four CRC values kept as
 * four-digit hex text, a scheme string and a stop flag. The static constructor creates the table
 * and, if it is empty, fills it with one generated default preset per model key. The static
 * methods query and change rows. GetPresetFileNames filters names by substrings, GetPresetData
 * loads one row into a PresetRecordDspd, and the update methods write back either every column or
 * only the columns that differ from an old record. Each call gets its own command from sql.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WindowsFormsDSP.SQLite.Dspd
{
public class PresetFilesDspd : PresetFiles
{
    public const string TableName = "PresetFilesDspd";
    public const string ColIDNo = "ID";
    public const string ColName = "FileName";
    public const string ColCent = "FileContent";
    public const string ColTime = "CreateTime";
    public const string ColCRCA = "CRCA";
    public const string ColCRCB = "CRCB";
    public const string ColCRCC = "CRCC";
    public const string ColCRCD = "CRCD";
    public const string ColSche = "Schme";
    public const string ColStop = "Stop";
    /// <summary>
    /// Column definitions used to create the table. ID and CreateTime are filled by the database,
    /// so the inserts leave them out.
    /// </summary>
    public static readonly Field[] Column = new[]{
    new Field(ColIDNo,  "INTEGER primary key autoincrement"), 
    new Field(ColName,  "VARCHAR not null"), 
    new Field(ColCent,  "BLOB not null"), 
        new Field(ColTime,  "timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP"),
    new Field(ColCRCA,  "CHARACTER(6)"),
    new Field(ColCRCB,  "CHARACTER(6)"),
    new Field(ColCRCC,  "CHARACTER(6)"),
    new Field(ColCRCD,  "CHARACTER(6)"),
    new Field(ColSche, "VARCHAR(15)"),
    new Field(ColStop, "BOOLEAN")
};

/// <summary>
/// Scheme of the default presets; every DSP-Lite amp has limits for it.
/// </summary>
private const string DefaultSchme = "2xSE+1xBTL";

static PresetFilesDspd()
{
    // Runs once, on first use of the class, before any query here.
    sql.CreateTable(TableName, Column);
    // An empty table gets the default presets, so every listed model can be added offline.
    long count = -1;
    // count stays -1 when the query gives no reader or no row, and then no defaults are inserted.
    using(var rd = sql.ExecuteQuery("SELECT COUNT(*) FROM " + TableName))
    {
        if(rd != null && rd.Read())
            count = rd.GetInt64(0);
    }
    // Defaults are added only when the table is exactly empty, so user rows or deleted defaults
    // are never restored over existing data.
    if(count == 0)
        InsertDefaults();
}

/// <summary>
/// One preset per scan key of the model list, e.g. "DSPL_LiteModHV_2IN-3OUTM.preset": two
/// inputs, three outputs with delay, PEQ and limiters, an NxM mixer, all at their defaults; the
/// program and coefficient blocks stay empty.
/// </summary>
private static void InsertDefaults()
{
    var names = new List<string>();
    foreach(string type in DspAndDeviceName.TypeList)
    {
        DspAndDeviceName.Distinguish(type, out string dsp, out string amp);
        string[] key = DspAndDeviceName.GetScanKey(dsp, amp);
        // Models that share a scan key give the same name. The check below skips the repeats, so
        // each name is inserted once.
        string name = key[0].TrimEnd('_') + key[1] + "2IN-3OUTM";
        if(names.Contains(name))
            continue;
        names.Add(name);
        DspdParaArea pa = new DspdParaArea();
        pa.SetIdent();
        pa.name1 = DspAndDeviceName.Combination(dsp, amp);
        pa.name3 = name.Replace('_', ' ');
        // Each block takes the next free parameter words.
        ushort addr = 0;
        // The lambda captures addr, so each call records the current address and then advances it
        // by the block's word count.
        Action<FuncName, int, ushort, int> add = (func, ch, unit, words) =>
        {
            pa.funcList.list.Add(new FuncRecord(func, ch, addr, unit));
            addr += (ushort)words;
        };
        // Each input channel takes 1 + 1 + 25 = 27 words: channel 1 gain at 0, delay at 1, PEQ at
        // 2, then channel 2 from 27. Both channels together end at 54.
        for(int ch = 1; ch <= 2; ch++)
        {
            add(FuncName.IntputGain, ch, 0, 1);
            add(FuncName.IntputDelay, ch, 480, 1);
            add(FuncName.IntputPEQ, ch, 5, 25);
        }
        // Each output channel takes 1 + 1 + 50 + 1 + 1 + 40 + 1 + 1 + 40 = 136 words, starting at
        // 54, 190 and 326.
        for(int ch = 1; ch <= 3; ch++)
        {
            add(FuncName.OutputGain, ch, 0, 1);
            add(FuncName.OutputDelay, ch, 480, 1);
            add(FuncName.OutputPEQ, ch, 10, 50);
            add(FuncName.PeakLimiterPower, ch, 0, 1);
            add(FuncName.PeakLimiterPowerR, ch, 0, 1);
            add(FuncName.PeakCompress, ch, 0, 40);
            add(FuncName.RmsLimiterPower, ch, 0, 1);
            add(FuncName.RmsLimiterPowerR, ch, 0, 1);
            add(FuncName.RmsCompress0C, ch, 0, 40);
        }
        // The three output channels end at 54 + 408 = 462, so the mixer sits at 462 and takes 6
        // words, up to 468.
        add(FuncName.MixerNxM, 0, 0, 6);
        // The address list must be complete before these two calls, which build the parameter area
        // and then the byte array and CRCs read below.
        pa.InitFromAddrList();
        pa.UpDataToArry();
        PresetInsert(new PresetRecordDspd
        {
            FileName = name + ".preset",
            FileContent = pa.arry,
            CRCA = pa.crcArea,
            CRCB = pa.crcProg,
            CRCC = pa.crcPara,
            CRCD = pa.crcMode,
            SchmeMode = DefaultSchme
        });
    }
}



public static string[] GetPresetFileNames(string[] keytxt)
{
    var cmd = sql.GetCommand();
    if(cmd == null)
        return new string[0];
    var tabname = TableName;
    var sqlcommand = "SELECT FileName FROM " + tabname;

    var keymode = false;
    // Each non-empty key adds a substring LIKE condition, and the conditions are joined with AND.
    // Null or empty keys are skipped.
    if(keytxt != null && keytxt.Length > 0)
    {
        sqlcommand += " WHERE ";
        for(int i = 0; keytxt.Length > i; i++)
        {
            if(!string.IsNullOrEmpty(keytxt[i]))
            {
                var param = ":key" + i;
                // An underscore is a single-character wildcard in LIKE, so it is escaped with '|'
                // to match itself. Example: "DSPL_Lite" becomes the parameter "%DSPL|_Lite%".
                if(keytxt[i].Contains('_'))
                {
                    var n = keytxt[i].Replace("_", "|_");
                    if(keymode)
                        sqlcommand += " AND ";
                    sqlcommand += " FileName Like " + param + " escape '|'";
                    cmd.Parameters.AddWithValue(param, "%" + n + "%");
                    keymode = true;
                }
                else
                {
                    if(keymode)
                        sqlcommand += " AND ";
                    sqlcommand += " FileName Like " + param;
                    cmd.Parameters.AddWithValue(param, "%" + keytxt[i] + "%");
                    keymode = true;
                }
            }
        }
    }
    // Example: keys {"DSPL_Lite", ""} give "... WHERE  FileName Like :key0 escape '|' AND  Stop =
    // 0". Null keys or all-empty keys give "... WHERE  Stop = 0".
    if(keymode)
        sqlcommand += " AND ";
    else if(!sqlcommand.EndsWith(" WHERE "))
        sqlcommand += " WHERE ";
    // Rows with Stop set are never listed.
    sqlcommand += " Stop = 0";

    cmd.CommandText = sqlcommand;
    cmd.CommandType = System.Data.CommandType.Text;
    var rd = cmd.ExecuteReader();
    var list = new List<string>();
    while(rd.Read())
    {
        var fil = rd.GetString(rd.GetOrdinal(PresetFilesDspd.ColName));
        // Names are returned without ".preset", the form the key filters and the default names
        // use.
        list.Add(fil.Replace(".preset", ""));
    }
    return list.ToArray();
}

public static PresetRecordDspd GetPresetData(string key, string value)
{
    PresetRecordDspd rs = null;
    // Serialises with other holders of locker while the command runs and the row is read.
    lock(locker)
    {
        var cmd = sql.GetCommand();
        if(cmd == null)
            return null;
        var tabname = TableName;
        // key is placed into the SQL text as a column name, and only value is bound as a
        // parameter. A null value is matched as "".
        string sqlcommand = "SELECT * FROM " + tabname + " WHERE " + key + " = :value";
        cmd.Parameters.AddWithValue(":value", value ?? "");
        cmd.CommandText = sqlcommand;
        cmd.CommandType = System.Data.CommandType.Text;
        var reader = cmd.ExecuteReader();
        // Only the first matching row is read, and the result is null when none matches.
        if(reader.Read())
        {
            rs = new PresetRecordDspd();
            rs.ID = reader.GetInt32(reader.GetOrdinal(ColIDNo));
            try
            {
                // CRCs are stored as hex text. Example: "1A2B" parses to 0x1A2B. A null or non-hex
                // cell leaves the field 0, and a failing Stop read leaves it false.
                rs.CRCA = ushort.Parse(reader.GetString(reader.GetOrdinal(ColCRCA)), System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
            }
            try
            {
                rs.CRCB = ushort.Parse(reader.GetString(reader.GetOrdinal(ColCRCB)), System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
            }
            try
            {
                rs.CRCC = ushort.Parse(reader.GetString(reader.GetOrdinal(ColCRCC)), System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
            }
            try
            {
                rs.CRCD = ushort.Parse(reader.GetString(reader.GetOrdinal(ColCRCD)), System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
            }
            try
            {
                rs.Stop = reader.GetBoolean(reader.GetOrdinal(ColStop));
            }
            catch
            {
            }
            // Unlike the CRC and Stop fields, these reads are not guarded, so a failing read
            // throws to the caller.
            rs.FileName = reader.GetString(reader.GetOrdinal(ColName));
            rs.SchmeMode = reader.GetString(reader.GetOrdinal(ColSche));
            rs.FileContent = (byte[])reader[ColCent];
        }
    }
    return rs;
}

public static string GetPresetSchme(ushort crcProg)
{
    var tabname = TableName;
    // Formats the CRC as four uppercase hex digits to match the stored text. Example: 10 becomes
    // '000A'. The result is the first matching row's Schme, or null.
    var sqlcommand = "SELECT Schme FROM " + tabname + " WHERE CRCB  = '" + crcProg.ToString("X04") + "'";
    var rd = sql.ExecuteQuery(sqlcommand);

    if(rd.Read())
    {
        return rd.GetString(rd.GetOrdinal(ColSche));
    }
    return null;
}

/// <summary>
/// Changes only the file name and scheme of the row whose ID matches record.ID.
/// </summary>
public static bool SetPresetSchme(PresetRecordDspd record)
{
    var cmd = sql.GetCommand();
    if(cmd==null)
        return false;
    var SqlCommand = "";
    SqlCommand += string.Format("UPDATE {0} SET  ", TableName);
    SqlCommand += string.Format("       {0}={1}", ColName, ":FileName");
    SqlCommand += string.Format(",      {0}={1}", ColSche, ":Schme");
    SqlCommand += string.Format(" WHERE {0}='{1}'", ColIDNo, record.ID);
    cmd.Parameters.AddWithValue(":FileName", record.FileName ?? "");
    cmd.Parameters.AddWithValue(":Schme", record.SchmeMode ?? "");

    cmd.CommandText = SqlCommand;
    cmd.CommandType = System.Data.CommandType.Text;
    var rs = cmd.ExecuteNonQuery();
    // Reports whether at least one row was changed.
    return rs>0;
}
/// <summary>
/// Writes only CRCA, as four hex digits, for the row with record.ID.
/// </summary>
public static bool SetPresetCRCA(PresetRecordDspd record)
{
    var SqlCommand = "";
    SqlCommand += string.Format("UPDATE {0} SET  ", TableName);
    SqlCommand += string.Format("       {0}='{1:X04}'", ColCRCA, record.CRCA);
    SqlCommand += string.Format(" WHERE {0}='{1}'", ColIDNo, record.ID);

    var cmd = sql.GetCommand();
    if(cmd==null)
        return false;
    cmd.CommandText = SqlCommand;
    cmd.CommandType = System.Data.CommandType.Text;
    var rs = cmd.ExecuteNonQuery();
    return rs>0;
}

/// <summary>
/// Overwrites every stored column of the row with record.ID, whether or not it changed.
/// </summary>
public static bool PresetUpdate(PresetRecordDspd record)
{
    var cmd = sql.GetCommand();
    if(cmd==null)
        return false;
    System.Data.SQLite.SQLiteParameter Param1 = cmd.CreateParameter();
    Param1.DbType = System.Data.DbType.String;
    Param1.ParameterName = ColName;
    Param1.Direction = System.Data.ParameterDirection.Input;
    Param1.Value = record.FileName;
    cmd.Parameters.Add(Param1);

    System.Data.SQLite.SQLiteParameter Param2 = cmd.CreateParameter();
    Param2.DbType = System.Data.DbType.Binary;
    Param2.ParameterName = ColCent;
    Param2.Direction = System.Data.ParameterDirection.Input;
    Param2.Value = record.FileContent;
    cmd.Parameters.Add(Param2);

    cmd.Parameters.AddWithValue(":Schme", record.SchmeMode ?? "");

    var sqlCommand = string.Format("UPDATE {0} SET ", TableName);
    sqlCommand += string.Format("  {0}={1}", ColName, ":FileName");
    sqlCommand += string.Format(", {0}={1}", ColCent, ":FileContent");
    sqlCommand += string.Format(", {0}='{1:X04}'", ColCRCA, record.CRCA);
    sqlCommand += string.Format(", {0}='{1:X04}'", ColCRCB, record.CRCB);
    sqlCommand += string.Format(", {0}='{1:X04}'", ColCRCC, record.CRCC);
    sqlCommand += string.Format(", {0}='{1:X04}'", ColCRCD, record.CRCD);
    sqlCommand += string.Format(", {0}={1}", ColSche, ":Schme");
    sqlCommand += string.Format(", {0}={1:X04}", ColStop, record.Stop);
    sqlCommand += string.Format(" WHERE {0}='{1}'", ColIDNo, record.ID);

    cmd.CommandText = sqlCommand;
    cmd.CommandType = System.Data.CommandType.Text;
    var rs = cmd.ExecuteNonQuery();
    return rs>0;
}

/// <summary>
/// Builds the SET list from only the fields that differ from recold, so unchanged columns are not
/// written.
/// </summary>
public static bool PresetUpdate(PresetRecordDspd record, PresetRecordDspd recold)
{
    var cmd = sql.GetCommand();
    if(cmd==null)
        return false;
    List<string> lines = new List<string>();
    if(!String.Equals(record.FileName, recold.FileName))
    {
        System.Data.SQLite.SQLiteParameter Param1 = cmd.CreateParameter();
        Param1.DbType = System.Data.DbType.String;
        Param1.ParameterName = ColName;
        Param1.Direction = System.Data.ParameterDirection.Input;
        Param1.Value = record.FileName;
        cmd.Parameters.Add(Param1);
        lines.Add(string.Format("{0}={1}", ColName, ":FileName"));
    }

    // Arrays compare by reference here, so a new array with the same bytes still counts as changed
    // and is written.
    if(!object.Equals(record.FileContent, recold.FileContent))
    {
        System.Data.SQLite.SQLiteParameter Param2 = cmd.CreateParameter();
        Param2.DbType = System.Data.DbType.Binary;
        Param2.ParameterName = ColCent;
        Param2.Direction = System.Data.ParameterDirection.Input;
        Param2.Value = record.FileContent;
        cmd.Parameters.Add(Param2);
        lines.Add(string.Format("{0}={1}", ColCent, ":FileContent"));
    }

    if(record.CRCA != recold.CRCA)
    {
        // Example: CRCA 0x00FF against an old 0x0100 adds "CRCA='00FF'" to the SET list.
        lines.Add(string.Format("{0}='{1:X04}'", ColCRCA, record.CRCA));
    }

    if(record.CRCB != recold.CRCB)
    {
        lines.Add(string.Format("{0}='{1:X04}'", ColCRCB, record.CRCB));
    }

    if(record.CRCC != recold.CRCC)
    {
        lines.Add(string.Format("{0}='{1:X04}'", ColCRCC, record.CRCC));
    }

    if(record.CRCD != recold.CRCD)
    {
        lines.Add(string.Format("{0}='{1:X04}'", ColCRCD, record.CRCD));
    }

    if(!String.Equals(record.SchmeMode, recold.SchmeMode))
    {
        cmd.Parameters.AddWithValue(":Schme", record.SchmeMode ?? "");
        lines.Add(string.Format("{0}={1}", ColSche, ":Schme"));
    }

    if(record.Stop != recold.Stop)
    {
        lines.Add(string.Format("{0}={1:X04}", ColStop, record.Stop));
    }

    // With nothing changed, no statement runs and the result is false, the same as a failed
    // update.
    if(lines.Count == 0)
        return false;

    var sqlCommand = string.Format("UPDATE {0} SET {1} WHERE {2}='{3}'", TableName, String.Join(", ", lines), ColIDNo, record.ID);

    cmd.CommandText = sqlCommand;
    cmd.CommandType = System.Data.CommandType.Text;
    var rs = cmd.ExecuteNonQuery();
    return rs>0;
}

public static bool PresetInsert(PresetRecordDspd record)
{
    var cmd = sql.GetCommand();
    if(cmd==null)
        return false;
    System.Data.SQLite.SQLiteParameter Param1 = cmd.CreateParameter();
    Param1.DbType = System.Data.DbType.String;
    Param1.ParameterName = ColName;
    Param1.Direction = System.Data.ParameterDirection.Input;
    Param1.Value = record.FileName;
    cmd.Parameters.Add(Param1);

    System.Data.SQLite.SQLiteParameter Param2 = cmd.CreateParameter();
    Param2.DbType = System.Data.DbType.Binary;
    Param2.ParameterName = ColCent;
    Param2.Direction = System.Data.ParameterDirection.Input;
    Param2.Value = record.FileContent;
    cmd.Parameters.Add(Param2);

    cmd.Parameters.AddWithValue(":Schme", record.SchmeMode ?? "");

    var sql_cmd = "";
    // Inserts the CRCs as four-digit hex text, which is the form GetPresetData and GetPresetSchme
    // parse and match.
    sql_cmd += string.Format("INSERT    INTO {0} (", TableName);
    sql_cmd += string.Format(" {0}, {1}, {2}, {3},", ColName, ColCent, ColCRCA, ColCRCB);
    sql_cmd += string.Format(" {0}, {1}, {2}, {3})", ColCRCC, ColCRCD, ColSche, ColStop);

    sql_cmd += string.Format(" VALUES (:FileName, :FileContent,");
    sql_cmd += string.Format(" '{0:X04}', '{1:X04}', '{2:X04}', '{3:X04}',", record.CRCA, record.CRCB, record.CRCC, record.CRCD);
    sql_cmd += string.Format(" :Schme, {0})", record.Stop);

    cmd.CommandText = sql_cmd;
    cmd.CommandType = System.Data.CommandType.Text;

    var rs = cmd.ExecuteNonQuery();
    return rs > 0;
}

/// <summary>
/// Deletes every row with this exact file name. A null name is matched as "".
/// </summary>
public static bool PresetDelete(string filename)
{
    var cmd = sql.GetCommand();
    if(cmd==null)
        return false;
    var SqlCommand = "";
    SqlCommand += string.Format("DELETE FROM {0} ", TableName);
    SqlCommand += string.Format(" WHERE {0}={1}", ColName, ":FileName");
    cmd.Parameters.AddWithValue(":FileName", filename ?? "");

    cmd.CommandText = SqlCommand;
    cmd.CommandType = System.Data.CommandType.Text;
    var rs = cmd.ExecuteReader();
    // True when the reader exists and yields no row, which is not a count of deleted rows.
    return(rs != null && !rs.Read());
}
}

/// <summary>
/// One row of the preset table. The CRCs are held as numbers here and stored as four hex
/// characters.
/// </summary>
public class PresetRecordDspd
{
    public int ID;
    public ushort CRCA;
    public ushort CRCB;
    public ushort CRCC;
    public ushort CRCD;
    public bool Stop;
    public string FileName;
    public string SchmeMode;
    public byte[] FileContent;
}
}
