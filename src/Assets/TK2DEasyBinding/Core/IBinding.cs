/*
 * The calls view handlers make on a binding. Each call names a view property by a lambda, such as
 * () => TitleView.Play, and acts on the scene object bound to that property: its text, its
 * visibility, its click action or the object itself.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;

namespace Assets.TK2DEasyBinding.Core
{
    /// <summary>
    /// What the view handlers call on EasyBinding.
    /// </summary>
    public interface IBinding
    {
        GameObject GameObject<T>(Expression<Func<T>> propertyExpression);
        void Open<T>(Expression<Func<T>> propertyExpression);
        void Close<T>(Expression<Func<T>> propertyExpression);
        void SetText<T>(Expression<Func<T>> propertyExpression, string value);
        void SetVisible<T>(Expression<Func<T>> propertyExpression, bool isVisible);
        void SetOnClick<T>(Expression<Func<T>> propertyExpression, Action action);
    }
}
