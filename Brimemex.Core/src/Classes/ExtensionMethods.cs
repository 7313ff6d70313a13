using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Brimemex.Core
{
    /// <summary>Extension methods the Tools clone code uses on entities and queries.</summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// A copy of an entity: its values, and copies of the entities in its lists (for example a
        /// client's contacts and their notification profiles). Single references (Company, Specie …)
        /// still point at the same objects, for the caller to re-point. Null gives null.
        /// </summary>
        public static T DeepCopy<T>(this T source) where T : class
        {
            return (T)Copy(source);
        }

        /// <summary>
        /// Only the rows of the listed source affiliates: through the entity's own stored Affiliate, or its
        /// Straw's. An empty or null list, or an entity with neither, leaves the query as it is.
        /// </summary>
        public static IQueryable<T> FilterByAffiliates<T>(this IQueryable<T> query, List<long> affFilter)
        {
            if (affFilter == null || affFilter.Count == 0) return query;
            ParameterExpression x = Expression.Parameter(typeof(T), "x");
            Expression affiliate;
            if (typeof(T) == typeof(Brimemex.Core.Entities.Affiliate)) affiliate = x;
            else if (IsStored(typeof(T), "Affiliate")) affiliate = Expression.Property(x, "Affiliate");
            else if (IsStored(typeof(T), "Straw")) affiliate = Expression.Property(Expression.Property(x, "Straw"), "Affiliate");
            else return query;
            Expression id = Expression.Property(affiliate, "AffiliateID");
            Expression contains = Expression.Call(Expression.Constant(affFilter), typeof(List<long>).GetMethod("Contains"), id);
            if (affiliate != x) contains = Expression.AndAlso(Expression.NotEqual(affiliate, Expression.Constant(null, affiliate.Type)), contains);
            return query.Where(Expression.Lambda<Func<T, bool>>(contains, x));
        }

        private static bool IsStored(Type type, string name)
        {
            PropertyInfo p = type.GetProperty(name);
            return p != null && !p.IsDefined(typeof(System.ComponentModel.DataAnnotations.Schema.NotMappedAttribute), true);
        }

        private static object Copy(object source)
        {
            if (source == null) return null;
            Type type = ObjectContext.GetObjectType(source.GetType());
            object copy = Activator.CreateInstance(type);
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                object value = p.GetValue(source);
                Type element = p.PropertyType.IsGenericType ? p.PropertyType.GetGenericArguments()[0] : null;
                if (value is IEnumerable items && element != null && element.IsClass && element != typeof(string))
                {
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    foreach (object item in items) list.Add(Copy(item));
                    value = list;
                }
                p.SetValue(copy, value);
            }
            return copy;
        }
    }
}
