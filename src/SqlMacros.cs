using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using DataModel;

// keeps all sql macros in one place
public class SqlMacros
{
    // macro for simple select 'select * from table'
    public static IDbCommand LoadListSelect(IDbConnection conn, IDbTransaction tran, string table)
    {
        IDbCommand cmd = conn.CreateCommand();
        cmd.CommandType = CommandType.Text;
        // The table name goes into the text as is.
        cmd.CommandText = String.Format("SELECT * from {0}", table);
        cmd.Transaction = tran;
        return cmd;
    }

    public static IDbCommand QueryCommand(string query, IDbConnection conn, IDbTransaction tran = null)
    {
        IDbCommand cmd = conn.CreateCommand();
        cmd.CommandType = CommandType.Text;
        cmd.CommandText = query;
        cmd.Transaction = tran;
        return cmd;
    }

    public static IDbCommand ProcedureCommand(IDbConnection conn, IDbTransaction tran, string procName)
    {
        IDbCommand cmd = conn.CreateCommand();
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = procName;
        cmd.Transaction = tran;
        return cmd;
    }

    // transforms value into string accepted by sql parser
    public static string SqlValue(object value)
    {
        // Types are matched exactly. Anything not listed is written with the invariant culture, so
        // 1.5 becomes 1.5 and never 1,5.
        string str = "";
        if (value == null)
            str = "null";

        else if (value.GetType() == typeof(string))
            str = QuoteString(value);
        
        else if (value.GetType() == typeof(DTime))
            str = String.Format("'{0}'", DTime.Toyyyy_MM_ddHHmmSS((DTime)value, "-"));

        else if (value.GetType() == typeof(DateTime))
            str = String.Format("'{0}'", DTime.Toyyyy_MM_ddHHmmSS(new DTime((DateTime)value), "-"));
        else
            str = String.Format(CultureInfo.InvariantCulture, "{0}", value);

        return str;
    }

    // used by SqlParser where data type and name is known, but parse value is known
    public static string SqlValue(object value, string name, TableFormat format)
    {
        string str = "";
        if (value == null)
            str = "null";

        else if (format.FieldTypes.ContainsKey(name))
        {
            switch (format.FieldTypes[name])
            {
                case TableFormat.Type.Integer:
                case TableFormat.Type.Double:
                    str = String.Format(CultureInfo.InvariantCulture, "{0}", value);
                    break;
                case TableFormat.Type.String:
                case TableFormat.Type.Text:
                    str = QuoteString(value);
                    break;
            }
        }
        else if (value.GetType() == typeof(string))
            str = QuoteString(value);

        else
            str = String.Format(CultureInfo.InvariantCulture, "{0}", value);

        return str;
    }

    // quotes text as sql string literal, escaping backslashes and quotes
    private static string QuoteString(object value)
    {
        // Backslashes are doubled before quotes are escaped; the other order would double the
        // backslash added to each quote. O'Brien becomes 'O\'Brien'.
        return "'" + String.Format("{0}", value).Replace("\\", "\\\\").Replace("'", "\\'") + "'";
    }

    // macro for Update clause. exclude is parameter string used to exclude members from update and is onr of: 'id' or 'id,...' or 'id;...'
    public static string UpdateQuery(string table, Dictionary<string, object> values, UInt32 id, string exclude)
    {
        string sql = "";

        // exclude must not be null, and names match case-sensitively. Example: values {id,
        // name='x'}, id 7 and exclude "id" give update t set name='x' where id = 7.
        List<string> excludeList = new List<string>(exclude.Split(new char[] { ';',',',' '}));

        List<string> fields = new List<string>();
        foreach(string k in values.Keys)
            if(!excludeList.Contains(k)) fields.Add(k + "=" + SqlValue(values[k]));
        // When every key is excluded, the result is an empty string rather than a statement.
        if(fields.Count > 0)
        {
            sql += "update " + table + " set ";
            sql += String.Join(",", fields.ToArray());
            sql += " where id = " + id;
        }
        return sql;
    }

    // macro for Insert clause. exclude is optional and is semicolon delimited string of fields to exclude. e.g. 'id;...'
    public static string InsertQuery(string table, Dictionary<string, object> vals, string exclude)
    {
        List<string> fields = new List<string>(), values = new List<string>();
        // exclude is split on ';', ',' or ' ' and must not be null.
        List<string> ex = new List<string>(exclude.Split(new char[] { ';', ',', ' ' }));
        foreach (string k in vals.Keys)
        {
            if (!ex.Contains(k))
            {
                fields.Add(k);
                values.Add(SqlValue(vals[k]));
            }
        }
        // The trailing SELECT returns the new id as the scalar that InsertRow reads.
        return String.Format("INSERT INTO {0} ({1}) VALUES({2});SELECT LAST_INSERT_ID()", table, String.Join(",", fields.ToArray()), String.Join(",", values.ToArray()));
    }
}
