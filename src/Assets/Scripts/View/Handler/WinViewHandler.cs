/*
 * Drives the screen shown after a level is solved. Open shows the view, wires its two buttons and
 * starts a colour tween on two star images that re-queues itself until the view is hidden.
 * PlayAnimation slides every grid cell outward from the centre and later slides them back with a
 * click sound. Both buttons go through CloseUI, which hides the board and this view and may then
 * show a rating prompt or a full-screen ad, depending on the saved play count.
 */
using System;
using System.Linq.Expressions;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Ads;
using Assets.Scripts.Controllers;
using Assets.Scripts.Domain;
using Assets.Scripts.View.Handler;
using DG.Tweening;
using Gamelogic;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace Assets.Scripts.View.Handler
{
    public class WinViewHandler : MyViewHandler
    {
        string winWord = "Bravo!";
        int winWordIndex ;
        private float timer;

        private const int shift = 50;
        private const float moveOutDuration = 0.8f;
        private const float moveInDuration = 0.25f;

        /// <summary>
        /// Supplies the WinView.IsVisible property as an expression tree rather than as a value
        /// read once.
        /// </summary>
        protected override Expression<Func<object>> propertyExpression
        {
            get
            {
                return () => WinView.IsVisible;
            }
        }

        /// <summary>
        /// Returning true tells Views.OnBackButton the press was handled, so the application does
        /// not quit.
        /// </summary>
        public override bool OnBackButton()
        {
            OpenLevelsView();
            return true;
        }

        /// <summary>
        /// Button handlers are set on each call after the view is opened; the text is reset to the
        /// start of the phrase with the index at zero.
        /// </summary>
        public void Open()
        {
            OpenSelf();
            winWordIndex = 0;
            winWord = "SOLUTION ACCEPTED";
            binding.SetOnClick(() => WinView.Next, Next);
            binding.SetOnClick(() => WinView.OpenLevelsView, OpenLevelsView);
            binding.SetText(()=>WinView.Text, winWord);

            PlayStarsAnimation();
        }

        /// <summary>
        /// Each call tweens both star images toward a random colour from S.ColorMap over 3 seconds.
        /// Only the first tween's completion calls this method again, so the loop continues every 3
        /// seconds and stops at the first call made after the view is hidden.
        /// </summary>
        private void PlayStarsAnimation()
        {
            if(!IsVisible)return;
            var img1 = binding.GameObject(() => WinView.IsStarsHidden).transform.GetChild(0).GetComponent<Image>();
            var img2 = binding.GameObject(() => WinView.IsStarsHidden).transform.GetChild(1).GetComponent<Image>();
            DOTween.To(() => img1.color, value => img1.color = value, S.ColorMap.Values.RandomItem(), 3f).OnComplete(PlayStarsAnimation);
            DOTween.To(() => img2.color, value => img2.color = value, S.ColorMap.Values.RandomItem(), 3f);
        }

        /// <summary>
        /// The grid size is read once and captured, so the return movement uses the same split as
        /// the outward one. The return is scheduled 1.8 s later (the 0.8 s move-out plus 1 s of
        /// rest).
        /// </summary>
        public void PlayAnimation()
        {
            int w = Main.Instance.gridSetup.Width;
            int h = Main.Instance.gridSetup.Height;
            SetMoveAnimation(w, h);
            Main.Instance.StartCoroutine(UnityTimer.Start(moveOutDuration + 1, false, () => SetMoveAnimation(w, h, true)));
        }

        /// <summary>
        /// Each cell is handled twice: once against the width using x and its local x, and once
        /// against the height using y and its local y. A cell therefore moves along both axes at
        /// once.
        /// </summary>
        private static void SetMoveAnimation(int width,int height,bool inverted = false)
        {
            Main.Instance.gridSetup.ForEachCellXY((cell, x, y) =>
            {
                SetMoveOutAnimation(width, x, cell.transform.localPosition.x, cell, (tr, endValue, duration) => tr.DOLocalMoveX(endValue, duration), inverted);
                SetMoveOutAnimation(height, y, cell.transform.localPosition.y, cell, (tr, endValue, duration) => tr.DOLocalMoveY(endValue, duration), inverted);
            });
            // The click sound plays after moveInDuration, which is when the return tweens end.
            if (inverted)
            {
                Main.Instance.StartCoroutine(UnityTimer.Start(moveInDuration,
                    () =>
                    {
                        SoundController.Instance.Play("wood_click", 1f, 0f);
                    }));
            }
        }

        /// <summary>
        /// Decides which side of the centre line a cell is on and tweens it shift units away from
        /// that line, or back toward it when inverted. For size 4, middle is 2: indices 0 and 1
        /// move left and 2 and 3 move right. For size 5, middle is 2 again, but index 2 is the
        /// centre and is not moved on that axis.
        /// </summary>
        private static void SetMoveOutAnimation(int sideSize, int cellValue, float cellPos, PuzzleCell cell, Action<Transform, float,float> action, bool inverted = false)
        {
            var middle = sideSize / 2;

            bool moveLeft, moveRight;
            if (sideSize%2 == 0)
            {
                moveLeft = cellValue < middle;
                moveRight = cellValue >= middle;
            }
            else
            {
                moveLeft = cellValue < middle;
                moveRight = cellValue > middle;
            }
            var duration = inverted ? moveInDuration : moveOutDuration;

            if (moveLeft)
            {
                // With inverted set, the sign flips, so a cell that moved to cellPos − 50 is sent
                // back by +50 from its current position.
                action.Invoke(cell.transform, cellPos - shift * (inverted ? -1 :1), duration);
            }
            if (moveRight)
            {
                action.Invoke(cell.transform, cellPos + shift * (inverted ? -1 : 1),duration);
            }
        }
        public void Update()
        {
        }

        void ShiftGreenLetter(){
            
            if(string.IsNullOrEmpty(winWord))return;
            var letter = winWord[winWordIndex];
            string hilight = string.Format("<color=#{0}>{1}</color>","7FCC5AFF",letter);
            binding.SetText(() => WinView.Text,  winWord.Substring(0,Mathf.Clamp(winWordIndex,0,winWord.Length)) + hilight + winWord.Substring(Mathf.Clamp(winWordIndex + 1, 0, winWord.Length)));
            winWordIndex = (winWordIndex+1)%winWord.Length;
        }

        void OpenLevelsView()
        {
            CloseUI();
            Views.levelsViewHandler.Open();
        }

        /// <summary>
        /// The level count is checked before incrementing. With 20 levels, loadLevel 20 gives 21
        /// &gt; 20 and opens the level list, while loadLevel 19 becomes 20 and loads the board.
        /// </summary>
        public void Next()
        {
            CloseUI();
            if (Main.Instance.loadLevel + 1 > Main.Instance.CurrentPackLevelsCount)
            {
                Views.levelsViewHandler.Open();
            }
            else
            {
                Main.Instance.loadLevel += 1;
                Views.boardViewHandler.Open();   
            }
        }

        /// <summary>
        /// A play count of zero satisfies both modulo tests, so the prompt and the ad can both
        /// appear before any game is counted.
        /// </summary>
        private void CloseUI()
        {

            AdMob.ShowBanner();
            Views.boardViewHandler.Close();
            Close();
            if (save.gamesPlayed % S.RATE_REQUEST_EVERY_PLAYS == 0 && !save.isRateRequestOff)
            {
                Views.rateUsViewHandler.Open();
            }
            if (save.gamesPlayed % S.SHOW_BIG_ADS_EVERY_PLAYS == 0)
            {
                AdMob.ShowInterstitial();
            }
        }
    }
}
