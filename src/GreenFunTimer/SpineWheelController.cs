/*
 * Plays a Spine wheel animation for the round result. When that animation completes, it runs the
 * same end-of-round steps as Roulette.Win: result sounds, then a reset through ApiHandler,
 * BetManager and UIManager. PlayTargetAnimation zeroes the total-win text and schedules the wheel
 * sound half a second later. It also disables the buttons, plays targetAnimation once on track 0
 * and listens for its Complete event. SetInitialAnim shows a starting pose named after a reward
 * code. Unlike Roulette, it leaves no stop key to clear and fetches the last results before the
 * next draw time.
 */
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace GreenFunTimer
{
    public class SpineWheelController : MonoBehaviour
    {
        [Header("Spine Animation")]
        public SkeletonGraphic spineAnimation;

        [Header("Animation Settings")]
        public string targetAnimation = "0";
        // Animation to play

        private bool showRebet = false;

        // Call this function to play the target animation
        public void PlayTargetAnimation()
        {
            UIManager.Instance.m_TotalWinAmount.text = "0";
            // Invoke finds the method by its name string, so renaming Test silently stops the
            // wheel sound.
            Invoke("Test", 0.5f);

            if (BetManager.Instance.GetTotalBetAmount() > 0)
            {
                showRebet = true;
            }
            // Disable buttons during animation
            UIManager.Instance.SetButtonInteractable(false);

            if (spineAnimation == null)
            {
                Debug.LogWarning("Spine animation not assigned.");
                return; // Exit if animation is not assigned
            }

            if (string.IsNullOrEmpty(targetAnimation))
            {
                Debug.LogError("Target animation name is empty.");
                return; // Exit if animation name is invalid
            }

            // Play the target animation
            TrackEntry trackEntry = spineAnimation.AnimationState.SetAnimation(0, targetAnimation, false);

            // Subscribe to the animation completed callback
            trackEntry.Complete -= OnAnimationComplete; // Ensure no duplicates
            trackEntry.Complete += OnAnimationComplete;
        }

        public void Test()
        {
            SoundManager.Instance.PlayWheelRotateSound();
        }

        public void SetInitialAnim(string rewardCode)
        {

            if (spineAnimation == null)
            {
                Debug.LogWarning("Spine animation not assigned.");
                return; // Exit if animation is not assigned
            }

            // The animation name is the code prefixed with "D", so "5" plays the animation named
            // "D5".
            string animName = "D" + rewardCode;

            Debug.LogError("Setting initial animation to: " + animName);


            // Play the target animation
            spineAnimation.AnimationState.SetAnimation(0, animName, false);
        }


        private void OnAnimationComplete(TrackEntry trackEntry)
        {
            // Complete fires when the non-looping track entry reaches its end.
            Debug.LogError("Animation finished: " + trackEntry.Animation.Name);
            DelayedRestore();
        }

        private void DelayedRestore()
        {
            // The win value glows before the result sounds and the state reset run.
            UIManager.Instance.SetWinValueGlow();
            Win();
        }

        public void Win()
        {
            HandleWinSounds();
            HandleBoosterDisplay();
            UpdateGameState();
        }

        private void HandleWinSounds()
        {
            // The shared soundSource is stopped, which also ends the wheel sound started by Test.
            SoundManager.Instance.StopWheelRotateSound();

            if (ApiHandler.Instance.GetWinAmountValue() > 0)
            {
                SoundManager.Instance.PlayWinSound();
            }
            else if (BetManager.Instance.GetTotalBetAmount() > 0)
            {
                SoundManager.Instance.PlayLooseSound();
            }
        }

        private void HandleBoosterDisplay()
        {
        }

        private void UpdateGameState()
        {
            if (ApiHandler.Instance.isPrinterEnabled)
            {
                BetManager.Instance.ClearAllBetAndReturnCoins();
                UIManager.Instance.SetButtonInteractable(true);
            }

            UIManager.Instance.infoPanel.CancelTicketButton.interactable = true;
            ApiHandler.Instance.GetTimer();
            ApiHandler.Instance.FetchLastDrawResults();
            ApiHandler.Instance.FetchNextDrawTime();
            UIManager.Instance.SetTotalWinAmountValue();
        }
    }
}
