/*
 * Copies objects into a DataTable by reflection. The public fields and properties of T are read
 * once per shredder instance. Shred then adds any missing columns and loads one row per source
 * item in bulk mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace myhome.Clases
{
    // Convierte una secuencia de objetos en una DataTable: una columna por campo o propiedad pública
    public class ObjectShredder<T>
    {
        private readonly FieldInfo[] _fi = typeof(T).GetFields();
        private readonly PropertyInfo[] _pi = typeof(T).GetProperties();

        public DataTable Shred(IEnumerable<T> source, DataTable table, LoadOption? options)
        {
            if (table == null)
            {
                table = new DataTable(typeof(T).Name);
            }
            foreach (FieldInfo f in _fi)
            {
                // Nullable types are unwrapped because a DataColumn cannot be typed as
                // Nullable<T>; an int? member becomes an int column, and its nulls are stored as
                // DBNull.
                if (!table.Columns.Contains(f.Name)) table.Columns.Add(f.Name, Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType);
            }
            foreach (PropertyInfo p in _pi)
            {
                if (!table.Columns.Contains(p.Name)) table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            }
            table.BeginLoadData();
            foreach (T item in source)
            {
                // The array spans every column of the table, so columns of a passed-in table that
                // match no member stay null in each new row.
                object[] values = new object[table.Columns.Count];
                foreach (FieldInfo f in _fi) values[table.Columns[f.Name].Ordinal] = f.GetValue(item) ?? DBNull.Value;
                foreach (PropertyInfo p in _pi) values[table.Columns[p.Name].Ordinal] = p.GetValue(item, null) ?? DBNull.Value;
                // Without options, rows are loaded with acceptChanges true, so they end up
                // Unchanged.
                if (options.HasValue) table.LoadDataRow(values, options.Value); else table.LoadDataRow(values, true);
            }
            table.EndLoadData();
            return table;
        }
    }
}
