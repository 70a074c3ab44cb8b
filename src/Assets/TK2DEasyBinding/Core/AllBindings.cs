/*
 * Registry that collects every binding component under a root object, inactive ones included, and
 * indexes them by their Path. A value can then be pushed by a path string or by a property
 * expression. Setup initializes each component and keys it by path. A later component with an
 * already used path is passed to the first one's Add, so one entry can spread a value through
 * SetAll. Expression lookups turn the expression into the same path text. A missing path is
 * ignored by SetAll and gives null from Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Assets.TK2DEasyBinding.Bindings;
using UnityEngine;

namespace Assets.TK2DEasyBinding.Core
{
    public class AllBindings
    {  
        private readonly Dictionary<string, tk2dBinding> allBindings = new Dictionary<string, tk2dBinding>();

        public void SetUp(GameObject gameObject)
        {
            SetUpBindings<tk2dBinding>(gameObject);
        }

        public void SetAll(string path, object value)
        {
            if (!allBindings.ContainsKey(path)) return;
            allBindings[path].SetAll(value);
        }

        public void SetAll<T>(Expression<Func<T>> propertyExpression, object value)
        {
            string path = GetPath(propertyExpression);
            if (!allBindings.ContainsKey(path)) return;
            allBindings[path].SetAll(value);
        }

        private void SetUpBindings<T>(GameObject gameObject) where T : tk2dBinding
        {
            IEnumerable<T> components = gameObject.GetComponentsInChildren<T>(true);
            if (components == null) return;
            var bindings = components as IList<T> ?? components.ToList();
            bindings.ToList().ForEach(obj =>
            {
                // Init runs before registration, so a component is initialized even when it is
                // merged into an existing entry rather than stored.
                obj.Init();
                if (allBindings.ContainsKey(obj.Path))
                {
                    allBindings[obj.Path].Add(obj);
                }
                else
                {
                    allBindings.Add(obj.Path, obj);
                }
            });
        }
        public tk2dBinding Get(string path)
        {
            return allBindings.ContainsKey(path) ? allBindings[path] : null;
        }

        public tk2dBinding Get<T>(Expression<Func<T>> propertyExpression)
        {
            var path = GetPath(propertyExpression);
            return Get(path);
        }

        /// <summary>
        /// The key is the member expression's text, so naming one member by different routes gives
        /// different keys. A value-type member read as object is unwrapped from its Convert node;
        /// other non-member bodies give null, and a null key makes ContainsKey throw.
        /// </summary>
        private string GetPath<T>(Expression<Func<T>> propertyExpression)
        {
            var body = (propertyExpression.Body as MemberExpression) ?? ((propertyExpression.Body as UnaryExpression)?.Operand as MemberExpression);
            if (body == null) return null;
            if (body.Member.ReflectedType == null) return null;
            return body.ToString();
        }

        public List<tk2dItemsBinding> GetItemsBindings(tk2dUILayout prefabItem)
        {
            // Selects every list binding built from the given prefab, whatever its path, so a
            // spawner change reaches all of them at once.
            return allBindings.Values.Where(binding =>binding is tk2dItemsBinding && ((tk2dItemsBinding)binding).PrefabItem.Equals(prefabItem)).Select(binding => (tk2dItemsBinding)binding).ToList();
        }
    }
}
