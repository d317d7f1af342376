using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace PRIDEZO.Entity
{
    /// <summary>
    /// A row of the table named like the entity class; its columns are the class's properties and "Id" is the key.
    /// </summary>
    public abstract class EntityBase
    {
        /// <summary>
        /// one condition of GetList: column, operator and value; the conditions are joined with AND.
        /// </summary>
        public class Filter
        {
            public string FilterParam1 { get; set; }
            public string FilterParam2 { get; set; }
            public string FilterParam3 { get; set; }
            public string FilterParam4 { get; set; }
        }

        public int Id { get; set; }

        protected string TableName
        {
            get { return GetType().Name; }
        }

        IEnumerable<PropertyInfo> Columns
        {
            get { return GetType().GetProperties().Where(p => p.CanWrite && p.Name != "Id"); }
        }

        /// <summary>
        /// a page of the rows that pass the filters, in the order given, and the count of all those rows.
        /// </summary>
        public DataTable GetList(List<Filter> filters, string order, int pageIndex, int pageSize, out int totalCount)
        {
            string where = "";
            List<object> args = new List<object>();
            for (int i = 0; filters != null && i < filters.Count; i++)
            {
                Filter f = filters[i];
                where += (i > 0 ? " AND " : "") + f.FilterParam1 + " " + f.FilterParam2 + " @p" + args.Count;
                args.Add(f.FilterParam3);
            }
            if (where != "")
                where = " WHERE " + where;
            string orderBy = " ORDER BY " + (string.IsNullOrEmpty(order) ? "Id" : order);
            totalCount = Convert.ToInt32(DbHelper.ExecuteScalar("SELECT COUNT(*) FROM " + TableName + where, args.ToArray()));
            args.Add(pageSize);
            args.Add((pageIndex - 1) * pageSize);
            return DbHelper.GetDataTable("SELECT * FROM " + TableName + where + orderBy + " LIMIT @p" + (args.Count - 2) + " OFFSET @p" + (args.Count - 1), args.ToArray());
        }

        /// <summary>
        /// set the properties from the columns of the row.
        /// </summary>
        protected void Fill(DataRow row)
        {
            foreach (PropertyInfo p in GetType().GetProperties().Where(p => p.CanWrite && row.Table.Columns.Contains(p.Name)))
            {
                object value = row[p.Name];
                if (value == DBNull.Value)
                    continue;
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (type == typeof(DateTime) && value is string)
                    value = DateTime.Parse((string)value);
                p.SetValue(this, Convert.ChangeType(value, type));
            }
        }

        /// <summary>
        /// fill this object from the first row that the sql finds.
        /// </summary>
        protected bool LoadBy(string where, params object[] args)
        {
            DataTable dt = DbHelper.GetDataTable("SELECT * FROM " + TableName + " WHERE " + where + " LIMIT 1", args);
            if (dt.Rows.Count == 0)
                return false;
            Fill(dt.Rows[0]);
            return true;
        }

        /// <summary>
        /// insert the row, or update it when Id is set; returns the Id, -1 on failure.
        /// </summary>
        public int Save()
        {
            try
            {
                List<PropertyInfo> columns = Columns.ToList();
                object[] args = columns.Select(p => p.GetValue(this)).Concat(new object[] { Id }).ToArray();
                if (Id > 0)
                {
                    DbHelper.ExecuteNonQuery("UPDATE " + TableName + " SET " + string.Join(",", columns.Select((p, i) => p.Name + "=@p" + i)) + " WHERE Id=@p" + columns.Count, args);
                    return Id;
                }
                Id = Convert.ToInt32(DbHelper.ExecuteScalar("INSERT INTO " + TableName + " (" + string.Join(",", columns.Select(p => p.Name)) + ") VALUES ("
                    + string.Join(",", columns.Select((p, i) => "@p" + i)) + "); SELECT last_insert_rowid();", args));
                return Id;
            }
            catch (Exception err)
            {
                Common.Log.WriteLog(err, TableName + " 保存失败");
                return -1;
            }
        }

        /// <summary>
        /// set one column of this row.
        /// </summary>
        public bool Update(string column, object value)
        {
            return DbHelper.ExecuteNonQuery("UPDATE " + TableName + " SET " + column + "=@p0 WHERE Id=@p1", value, Id) == 1;
        }

        public bool Delete()
        {
            return DbHelper.ExecuteNonQuery("DELETE FROM " + TableName + " WHERE Id=@p0", Id) == 1;
        }
    }

    public abstract class EntityBase<T> : EntityBase where T : EntityBase<T>, new()
    {
        public List<T> DataTableToEntity(DataTable dt)
        {
            List<T> list = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                T entity = new T();
                entity.Fill(row);
                list.Add(entity);
            }
            return list;
        }
    }
}
