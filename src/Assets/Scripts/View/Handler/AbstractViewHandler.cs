/*
 * Base for screen handlers that open, close and check one bound panel through the shared binding
 * singleton, with the panel named by an expression.
 */
using System;
using System.Linq.Expressions;
using Assets.TK2DEasyBinding.Core;
using UnityEngine;

namespace Assets.Scripts.View.Handler
{
    public abstract class AbstractViewHandler
    {
        protected static IBinding binding
        {
            get { return EasyBinding.Instance; }
        }

        private readonly GameObject gameObject;

        protected AbstractViewHandler()
        {
            // propertyExpression is read during base construction, before any subclass constructor
            // body runs, so it must not depend on subclass state. A path with no binding throws
            // here.
            gameObject = binding.GameObject(propertyExpression);
        }

        public virtual void Close()
        {
            binding.Close(propertyExpression);
        }

        protected abstract Expression<Func<object>> propertyExpression { get; }

        public abstract bool OnBackButton();

        protected virtual void OpenSelf()
        {
            binding.Open(propertyExpression);
        }

        public bool IsVisible
        {
            get { return gameObject.activeSelf; }
        }
    }
}
