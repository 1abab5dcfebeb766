/*
 * Supplies a base for business objects that share one entity context, plus two reflection helpers
 * for entity-like objects. A derived object either creates its own context or is handed one, and
 * disposing the object disposes whichever context it holds. TrimAllStrings trims string properties
 * in place. UpdateProperties copies writable properties of a fixed set of scalar types from a
 * source onto a destination, skipping null source values and names listed for exclusion.
 */
using ZALVITIA.Data.Models;
using System;
using System.Linq;
using System.Reflection;

namespace ZALVITIA.Data.BusinessObjects
{
    public class BaseBusinessObject : IDisposable
    {
        /// <summary>
        /// Disposed by Dispose(true) even when it came from the second constructor, so a shared
        /// context is gone once any object holding it is disposed.
        /// </summary>
        protected zalvitiaEntities _db = null;

        public BaseBusinessObject()
        {
            _db = new zalvitiaEntities();
        }

        public BaseBusinessObject(zalvitiaEntities db)
        {
            _db = db;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path touches _db; the finalizer passes false, so a finalized
        /// object leaves its context alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_db != null)
                {
                    _db.Dispose();
                }
            }
        }

        ~BaseBusinessObject()
        {
            Dispose(false);
        }

        public static DateTime GetCurrentDateTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Covers only public writable properties typed exactly string; null values stay null, and
        /// names in excludingNames are untouched.
        /// </summary>
        public static void TrimAllStrings(Object oObject, string[] excludingNames = null)
        {
            excludingNames = excludingNames ?? new string[] { };
            foreach (PropertyInfo x in oObject.GetType().GetProperties().Where(x => x.PropertyType == typeof(string) && x.CanWrite && !excludingNames.Contains(x.Name)))
            {
                string value = (string)x.GetValue(oObject, null);
                if (value != null)
                {
                    x.SetValue(oObject, value.Trim(), null);
                }
            }
        }
        /// <summary>
        /// Property lists come from the destination's type and are read back from the source, so
        /// the source must be an instance of that type or reflection throws. Example: source Name "
        /// Ann ", Age (int?) null, Active false gives destination Name "Ann", its own Age kept,
        /// Active false.
        /// </summary>
        public static void UpdateProperties(Object oDestination, Object oSource, params string[] excludingNames)
        {
            // Covers a caller passing null explicitly instead of omitting the params array.
            excludingNames = excludingNames ?? new string[]{};
            foreach (PropertyInfo x in oDestination.GetType().GetProperties().Where(x => (x.PropertyType == typeof(bool) || x.PropertyType == typeof(bool?)) && x.CanWrite && !excludingNames.Contains(x.Name)))
            {
                // A non-nullable source property boxes to a value that always has one, so it is
                // always copied; only nullable nulls are skipped.
                bool? value = (bool?)x.GetValue(oSource, null);
                if (value.HasValue)
                {
                    x.SetValue(oDestination, value, null);
                }
            }
            foreach (PropertyInfo x in oDestination.GetType().GetProperties().Where(x => (x.PropertyType == typeof(DateTime) || x.PropertyType == typeof(DateTime?)) && x.CanWrite && !excludingNames.Contains(x.Name)))
            {
                DateTime? value = (DateTime?)x.GetValue(oSource, null);
                if (value.HasValue)
                {
                    x.SetValue(oDestination, value, null);
                }
            }
            foreach (PropertyInfo x in oDestination.GetType().GetProperties().Where(x => (x.PropertyType == typeof(decimal) || x.PropertyType == typeof(decimal?)) && x.CanWrite && !excludingNames.Contains(x.Name)))
            {
                decimal? value = (decimal?)x.GetValue(oSource, null);
                if (value.HasValue)
                {
                    x.SetValue(oDestination, value, null);
                }
            }
            foreach (PropertyInfo x in oDestination.GetType().GetProperties().Where(x => (x.PropertyType == typeof(short) || x.PropertyType == typeof(short?)) && x.CanWrite && !excludingNames.Contains(x.Name)))
            {
                short? value = (short?)x.GetValue(oSource, null);
                if (value.HasValue)
                {
                    x.SetValue(oDestination, value, null);
                }
            }
            foreach (PropertyInfo x in oDestination.GetType().GetProperties().Where(x => (x.PropertyType == typeof(int) || x.PropertyType == typeof(int?)) && x.CanWrite && !excludingNames.Contains(x.Name)))
            {
                int? value = (int?)x.GetValue(oSource, null);
                if (value.HasValue)
                {
                    x.SetValue(oDestination, value, null);
                }
            }
            foreach (PropertyInfo x in oDestination.GetType().GetProperties().Where(x => (x.PropertyType == typeof(long) || x.PropertyType == typeof(long?)) && x.CanWrite && !excludingNames.Contains(x.Name)))
            {
                long? value = (long?)x.GetValue(oSource, null);
                if (value.HasValue)
                {
                    x.SetValue(oDestination, value, null);
                }
            }
            // Other property types, such as byte, double, Guid or references, are never copied.
            foreach (PropertyInfo x in oDestination.GetType().GetProperties().Where(x => x.PropertyType == typeof(string) && x.CanWrite && !excludingNames.Contains(x.Name)))
            {
                string value = (string)x.GetValue(oSource, null);
                if (value != null)
                {
                    x.SetValue(oDestination, value.Trim(), null);
                }
            }
        }
    }
}
