/*
 * Generic loading, reading and writing helpers for objects derived from BaseObject<T>. Loading
 * runs a command, creates one T per row and calls its Read on the open reader. It closes the
 * reader, then calls InitMembers with the command's connection and transaction, either directly or
 * through a MemberInitializer. Any exception becomes a false return, with the exception's message
 * kept only by the write helpers. IdObject stores columns in a case-insensitive dictionary and
 * resolves dotted member paths through nested IMembers values.
 */
using System;
using System.Collections.Generic;
using System.Data;



public class Sql
{
    public static bool LoadList<T>(string query, List<T> results) where T : BaseObject<T>, new()
    {
        // Uses the connection from CMN.Adapt.Open with no transaction.
        return LoadList(CMN.Adapt.Open, null, query, results);
    }

    // Loads List of T's from database query
    public static bool LoadList<T>(IDbConnection conn, IDbTransaction tran, string query, List<T> results) where T : BaseObject<T>, new()
    {
        return LoadList<T>(SqlMacros.QueryCommand(query, conn, tran), results);
    }

    // Loads List of T's from db PreparedStatement
    public static bool LoadList<T>(IDbCommand cmd, List<T> results, MemberInitializer<T> initializer = null) where T : BaseObject<T>, new()
    {
        // Declared outside the try block so the catch can close the reader if an exception is
        // thrown.
        IDataReader r = null;
        try
        {
            List<T> reads = new List<T>();
            // Every row is read and the reader is closed before any InitMembers call. Those calls
            // can therefore issue their own commands on cmd.Connection and cmd.Transaction with no
            // reader still open.
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                T o = new T();
                // Rows whose Read returns false are dropped without any error.
                if (o.Read(r)) reads.Add(o);
            }
            r.Close();
            // results is appended to, never cleared. With an initializer, that object decides
            // which of the read objects end up in results. Without one, an object is added only
            // when its InitMembers returns true.
            if (initializer != null) initializer.InitList(cmd.Connection, cmd.Transaction, reads, results);
            else foreach (T o in reads) { if (o.InitMembers(cmd.Connection, cmd.Transaction)) results.Add(o); }
            // Returns true even when some rows were dropped. On an exception it returns false, but
            // results may already hold objects added before the failure.
            return true;
        }
        catch (Exception) { if (r != null) r.Close(); }
        return false;
    }

    // Loads one T from db PreparedStatement
    public static bool LoadOne<T>(IDbCommand cmd, ref T result) where T : BaseObject<T>, new()
    {
        // Only the first row is used, and any further rows are ignored. result is assigned only on
        // full success, so it keeps its old value otherwise.
        IDataReader r = null;
        try
        {
            r = cmd.ExecuteReader();
            if (r.Read())
            {
                T t = new T();
                if (t.Read(r))
                {
                    r.Close();
                    if (t.InitMembers(cmd.Connection, cmd.Transaction))
                    {
                        result = t;
                        return true;
                    }
                    return false;
                }
            }
            r.Close();
        }
        catch (Exception) { if (r != null) r.Close(); }
        return false;
    }

    /// <summary>
    /// An empty result set counts as a failure here.
    /// </summary>
    public static bool LoadOne<T>(IDbCommand cmd, T t) where T : BaseObject<T>, new()
    {
        return LoadOne<T>(cmd, t, false);
    }

    /// <summary>
    /// Fills the caller's instance in place. When NoResultAccepted is true, a query with no rows
    /// returns true and leaves t untouched.
    /// </summary>
    public static bool LoadOne<T>(IDbCommand cmd, T t, bool NoResultAccepted) where T : BaseObject<T>, new()
    {
        IDataReader r = null;
        try
        {
            r = cmd.ExecuteReader();
            if (r.Read())
            {
                if (t.Read(r))
                {
                    r.Close();
                    if (t.InitMembers(cmd.Connection, cmd.Transaction)) return true;
                }
                r.Close();
                // A row that fails Read or InitMembers gives false, whatever the value of
                // NoResultAccepted.
                return false;
            }
            r.Close();
            return NoResultAccepted;
        }
        catch (Exception) { if (r != null) r.Close(); }
        return false;
    }

    /// <summary>
    /// A null column gives false, and only the value 1 gives true. Unboxing needs the column to be
    /// a boxed uint, so any other numeric type throws InvalidCastException.
    /// </summary>
    public static void ReadBoolUInt(IDataReader r, string field, ref bool dest)
    {
        if (r[field] == DBNull.Value) dest = false;
        else 
        {
            uint x = (uint)r[field];
            dest = (x == 1);
        } 
    }

    public static void ReadUInt(IDataReader r, string field, ref uint dest)
    {
        // There is no null check here, so a DBNull column throws on the cast. Use the overload
        // with a default for nullable columns.
        dest = (uint)r[field];
    }
    public static void ReadUInt(IDataReader r, string field, ref uint dest, uint def)
    {
        dest = r[field] == DBNull.Value ? def : (uint)r[field];
    }

    public static void ReadULong(IDataReader r, string field, ref ulong dest)
    {
        dest = (ulong)r[field];
    }

    public static void ReadULong(IDataReader r, string field, ref ulong dest, ulong def)
    {
        dest = r[field] == DBNull.Value ? def : (ulong)r[field];
    }

    public static void ReadInt(IDataReader r, string field, ref int dest)
    {
        dest = (int)r[field];
    }

    public static void ReadInt(IDataReader r, string field, ref int dest, int def)
    {
        dest = r[field] == DBNull.Value ? def : (int)r[field];
    }

    public static void ReadFloat(IDataReader r, string field, ref float dest)
    {
        dest = (float)r[field];
    }

    public static void ReadFloat(IDataReader r, string field, ref float dest, float def)
    {
        dest = r[field] == DBNull.Value ? def : (float)r[field];
    }

    public static void ReadString(IDataReader r, string field, ref string dest)
    {
        dest = (string)r[field];
    }

    public static void ReadString(IDataReader r, string field, ref string dest, string def)
    {
        dest = r[field] == DBNull.Value ? def : (string)r[field];
    }

    public static void ReadDateTime(IDataReader r, string field, ref DateTime dest, DateTime def)
    {
        dest = r[field] == DBNull.Value ? def : (DateTime)r[field];
    }

    public static void ReadDateTime(IDataReader r, string field, ref DateTime dest)
    {
        dest = (DateTime)r[field];
    }

    public static void ReadDTime(IDataReader r, string field, ref DTime dest)
    {
        // A database null becomes a null DTime reference rather than a default date.
        dest = r[field] == DBNull.Value ? null : new DTime((DateTime)r[field]);
    }
    public static List<string> FieldList(IDataReader r, DataModel.TableFormat format)
    {
        int count = r.FieldCount;
        // Starts from format.UsedFields, or from every column name in the reader when that is
        // null. When UsedFields is set, that same list is returned and UnUsedFields entries are
        // removed from it in place.
        List<string> result = format.UsedFields;
        if (result == null)
        {
            result = new List<string>();
            for (int i = 0; i < count; i++)
                result.Add(r.GetName(i));
        }
        if (format.UnUsedFields != null)
            foreach (string s in format.UnUsedFields)
            {
                result.Remove(s);
            }
        return result;
    }

    public static bool ExecuteOnRow(string query, ref string error)
    {
        error = "";
        IDbConnection conn = CMN.Adapt.Open;
        // The statement runs in its own transaction. It commits only when at least one row is
        // affected and rolls back otherwise.
        IDbTransaction tran = CMN.DB.BeginTransaction(conn);
        if (ExecuteOnRow(SqlMacros.QueryCommand(query, conn, tran), ref error))
        {
            tran.Commit();
            return true;
        }
        tran.Rollback();
        error = query + "\nerror: " + error;
        return false;
    }

    public static bool ExecuteOnRow(IDbCommand cmd, ref string error)
    {
        error = "";
        try
        {
            // Success requires at least one affected row. A statement that matches no rows returns
            // false with an empty message after the command text.
            if (cmd.ExecuteNonQuery() >= 1) return true;
        }
        catch (Exception ex)
        {
            error = ex.Message;
        }
        error = cmd.CommandText + "\nerror: " + error;
        return false;
    }

    public static bool InsertRow(IDbCommand cmd, ref long id, ref string error)
    {
        error = "";
        try
        {
            // Expects the command to return the new row's id as a scalar, as InsertQuery's
            // trailing SELECT LAST_INSERT_ID() does. A null result converts to 0 and counts as a
            // failure.
            long result = Convert.ToInt64(cmd.ExecuteScalar());
            // id is changed only when the returned value is positive.
            if (result > 0)
            {
                id = result;
                return true;
            }
        }
        catch (Exception ex)
        {
            error = ex.Message;
        }
        error = cmd.CommandText + "\nerror: " + error;
        return false;
    }

    /// <summary>
    /// ApplyFilter adjusts a command before it runs. Returning false stops BaseObject.LoadList
    /// before the query executes.
    /// </summary>
    public abstract class SqlFilter
    {
        public abstract bool ApplyFilter(IDbCommand cmd);
    }

    /// <summary>
    /// Keeps every loaded column as an untyped value under its name. The typed getters convert on
    /// demand and return a default when the value is missing or null.
    /// </summary>
    public abstract class IdObject<T> : BaseObject<T>, IMembers where T : BaseObject<T>, new()
    {
        protected UInt32 id_;
        public UInt32 Id { get { return id_; } }

        // custom(Added) members placed here. key can be multi level list of names resolved into object tree. e.g 'post.table.value'
        protected Dictionary<string, object> values_ = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase); // custom members

        public IdObject(UInt32 id) { id_ = id; }
        public IdObject() { }

        public bool SaveMember(string member, object newValue)
        {
            return false;
        }

        public Dictionary<string, object> DbValues { get { return values_; } }

        /// <summary>
        /// Splits at the first dot only. For example, "post.table.value" gives first = "post" and
        /// last = "table.value", and a name with no dot leaves last empty.
        /// </summary>
        private void parseMemberName(string member, ref string first, ref string last)
        {
            last = "";
            first = member;
            int dot = member.IndexOf('.');
            if (dot >= 0)
            {
                last = member.Substring(dot + 1);
                first = member.Substring(0, dot);
            }
        }

        // for members that are objects. 'get' method can set specific object in cases like String if object is null
        public virtual IMembers getIMember(string member, object val)
        {
            // The base version returns null, so a dotted path through a stored value that does not
            // implement IMembers resolves to null unless a subclass overrides this.
            return null;
        }

        public bool getBool(string member)
        {
            object o = get(member);
            if (o != null)
            {
                // A null value gives false. Convert.ToUInt32 throws for negative or non-numeric
                // values.
                uint v = Convert.ToUInt32(o);
                if (v == 1) return true;
            }
            return false;
        }

        public UInt32 getUInt(string member, UInt32 def)
        {
            object o = get(member);
            if (o == null) return def;
            return Convert.ToUInt32(o);
        }

        public UInt32 getUInt(string member)
        {
            return getUInt(member, 0);
        }

        public UInt64 getULong(string member, ulong def)
        {
            object o = get(member);
            if (o == null) return def;
            return Convert.ToUInt64(o);
        }

        public UInt64 getULong(string member)
        {
            return getULong(member, 0);
        }

        public int getInt(string member)
        {
            return getInt(member, 0);
        }

        public int getInt(string member, int def)
        {
            object o = get(member);
            if (o == null) return def;
            return Convert.ToInt32(o);
        }

        public float getFloat(string member)
        {
            return getFloat(member, 0);
        }

        public float getFloat(string member, float def)
        {
            object o = get(member);
            if (o == null) return def;
            return (float)Convert.ToDouble(o);
        }

        public string getString(string member)
        {
            object o = get(member);
            // Any stored value is formatted as text, and a missing or null value gives an empty
            // string.
            if (o != null) return String.Format("{0}", o);
            return "";
        }

        public DTime getDate(string member)
        {
            // Only values stored as DTime are returned, and anything else gives null. ReadMembers
            // and ReadAllMembers convert DateTime columns to DTime so that date columns work here.
            return get(member) as DTime;
        }

        public bool equals(string member, object value)
        {
            if (get(member) == null && value == null) return true;
            else if (get(member) != null) return get(member).Equals(value);
            return false;
        }

        public bool HasMember(string member)
        {
            // Checks only top-level keys, so a dotted path is not resolved here.
            return values_.ContainsKey(member);
        }

        public object get(string member)
        {
            string first = "", last = "";
            parseMemberName(member, ref first, ref last);

            object retVal = values_.ContainsKey(first) ? values_[first] : null;
            if (last.Length == 0) return retVal;
            else if (retVal != null)
            {
                IMembers memberObject = null;
                // A stored value that implements IMembers resolves the rest of the path itself,
                // which allows paths of any depth. Other values go through the getIMember hook.
                if (retVal.GetType().GetInterface("IMembers") != null) memberObject = (IMembers)retVal;
                else memberObject = getIMember(first, retVal);
                if (memberObject != null) return memberObject.get(last);
            }
            return null;
        }

        public void set(string member, object value)
        {
            string first = "", last = "";
            parseMemberName(member, ref first, ref last);
            // A name with no dot is stored directly. A dotted name needs the first segment to
            // already hold a non-null value.
            if (last.Length == 0){ values_[first] = value; return; }
            object o = get(first);
            IMembers memberObject = null;
            if (o.GetType().GetInterface("IMembers") != null) memberObject = (IMembers)o;
            else memberObject = getIMember(member, o);
            if (memberObject != null) // for String
            {
                memberObject.set(last, value);
            }
        }

        /// <summary>
        /// members maps each member key to a column name. Afterwards, id_ is read from the "id"
        /// column as a uint. On any exception it returns false, and members set before the failure
        /// stay set.
        /// </summary>
        public bool ReadMembers(IDataReader r, Dictionary<string, string> members)
        {
            try
            {
                foreach (string key in members.Keys)
                {
                    string field = members[key];
                    object value = r[field] == DBNull.Value ? null : r[field];
                    if (value != null && value.GetType() == typeof(DateTime)) value = new DTime((DateTime)value);
                    set(key, value);
                }
                ReadUInt(r, "id", ref id_);
                return true;
            }
            catch (Exception){}
            return false;
        }

        public bool ReadAllMembers(IDataReader r)
        {
            try
            {
                int count = r.FieldCount;
                for (int i = 0; i < count; i++)
                {
                    string field = r.GetName(i);
                    object value = r[field] == DBNull.Value ? null : r[field];
                    if (value != null && value.GetType() == typeof(DateTime)) value = new DTime((DateTime)value);
                    set(field, value);
                    // The id column is stored in values_ like every other column and is also
                    // copied into id_.
                    if (field == "id") ReadUInt(r, "id", ref id_);
                }
                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Builds an identity map of column names, in the form ReadMembers expects. Dictionary.Add
        /// throws if the reader has duplicate column names.
        /// </summary>
        public Dictionary<string, string> AllMembers(IDataReader r)
        {
            Dictionary<string, string> results = new Dictionary<string, string>();
            int count = r.FieldCount;
            for (int i = 0; i < count; i++)
            {
                string field = r.GetName(i);
                results.Add(field, field);
            }
            return results;
        }
    }


    public abstract class BaseObject<T> where T : BaseObject<T>, new()
    {
        public class List_t : List<T> { };

        /// <summary>
        /// Read fills the object from the current row while the reader is open. InitMembers runs
        /// after the reader is closed and returns false to reject the object.
        /// </summary>
        public abstract bool Read(IDataReader r);
        public abstract bool InitMembers(IDbConnection conn, IDbTransaction tran);

        public static bool LoadList(IDbCommand cmd, List_t results, MemberInitializer<T> initializer = null)
        {
            return Sql.LoadList<T>(cmd, results, initializer);
        }

        public static bool LoadList(SqlFilter filter, IDbCommand cmd, List_t results)
        {
            // If the filter returns false, this returns false without executing the command.
            return filter.ApplyFilter(cmd) && BaseObject<T>.LoadList(cmd, results);
        }

        public static bool LoadOne(IDbCommand cmd, ref T result)
        {
            return Sql.LoadOne<T>(cmd, ref result);
        }
    }

    // keeps generic init in one place
    public abstract class MemberInitializer<T> where T : BaseObject<T>, new()
    {
        /// <summary>
        /// tmp holds every object whose Read succeeded. The implementation chooses what to add to
        /// results and performs any follow-up loading.
        /// </summary>
        public abstract void InitList(IDbConnection conn, IDbTransaction tran, List<T> tmp, List<T> results);
    }

    public interface IMembers
    {
        object get(string member);
        void set(string member, object value);
    }
}
