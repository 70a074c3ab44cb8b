using System;
using System.Linq.Expressions;
using Assets.Scripts.Controllers.Platform;
using Assets.Scripts.Domain;
using UnityEngine;

namespace Assets.Scripts.View.Handler
{
    /// <summary>
    /// Opens over whatever screen is shown, which stays open beneath it.
    /// </summary>
    public class RateUsViewHandler : MyViewHandler
    {
        protected override Expression<Func<object>> propertyExpression
        {
            get
            {
                return () => RateUsView.IsVisible;
            }
        }

        public override bool OnBackButton()
        {
            Cancel();
            return true;
        }

        public void Open()
        {
            OpenSelf();
            binding.SetOnClick(() => RateUsView.Rate, Rate);
            binding.SetOnClick(() => RateUsView.Cancel, Cancel);
        }

        /// <summary>
        /// Rating once stops the win view's rate requests for good.
        /// </summary>
        private void Rate()
        {
            Application.OpenURL(Platf.Inst.AppUrl);
            save.isRateRequestOff = true;
            save.Commit();
            Close();
        }

        private void Cancel()
        {
            Close();
        }
    }
}
