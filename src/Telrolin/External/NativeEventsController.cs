/*
 * Receives notifications from native code as public methods that take one string and turns them
 * into C# events the game subscribes to. It also handles a few outcomes directly: pausing audio,
 * crediting awarded-video rewards stored in PlayerPrefs, and passing native dialog results to GUI
 * objects found by name. Start keeps a single persistent instance, identified by its GameObject
 * name.
 */
using UnityEngine;
using System;

namespace Telrolin.External
{
    public class NativeEventsController : MonoBehaviour
    {
        #region AWARDED POINTS

        /// <summary>
        /// The explicit add and remove accessors let outside code subscribe or unsubscribe, while
        /// only this class can raise the private event.
        /// </summary>
        public event Action OnAwardedPointsEvent
        {
            add { onAwardedPointsEvent += value; }
            remove { onAwardedPointsEvent -= value; }
        }
        private event Action onAwardedPointsEvent;

        #endregion

        #region LIKE US

        public event Action OnLikeUsEvent
        {
            add { onLikeUsEvent += value; }
            remove { onLikeUsEvent -= value; }
        }
        private event Action onLikeUsEvent;

        #endregion

        #region RATE US

        public event Action OnRateUsEvent
        {
            add { onRateUsEvent += value; }
            remove { onRateUsEvent -= value; }
        }
        private event Action onRateUsEvent;

        #endregion

        #region OPEN INAPP TAB

        public event Action OnOpenInappTabEvent
        {
            add { onOpenInappTabEvent += value; }
            remove { onOpenInappTabEvent -= value; }
        }
        private event Action onOpenInappTabEvent;

        #endregion
        
        #region LIKE US FOR POINTS

		public event Action OnLikeUsForOffer
		{
		    add { onLikeUsForOffer += value; }
		    remove { onLikeUsForOffer -= value; }
		}
		private event Action onLikeUsForOffer;
        
        #endregion

        // preventing game duplication
        void Start()
        {
            // GameObject.Find also matches this object itself, so the check keeps only a copy
            // whose name is not yet NativeEventsController. The survivor then takes that name, so
            // later copies find it and destroy themselves.
            GameObject go = GameObject.Find("NativeEventsController");

            if (go)
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
                gameObject.name = "NativeEventsController";
            }
        }
		
		public void EventLikeUsForOffer(string value)
		{
			Debug.Log("EventLikeUsForOffer");
			
			// The null check skips raising the event when nobody has subscribed, since raising it
			// would otherwise throw.
			if (onLikeUsForOffer != null)
			    onLikeUsForOffer();
		}
		
		public void EventAwardedPoints(string value)
		{
			Debug.Log("EventAwardedPoints");
			
			if (onAwardedPointsEvent != null)
			    onAwardedPointsEvent();
		}

        public void EventLikeUs(string value)
        {
            Debug.Log("EventLikeUs");

            if (onLikeUsEvent != null)
                onLikeUsEvent();
        }

        public void EventRateUs(string value)
        {
            Debug.Log("EventRateUs");
            if (onRateUsEvent != null)
                onRateUsEvent();
        }

        public void EventOpenInappTab(string value)
        {
            Debug.Log("EventOpenInappTab");
            if (onOpenInappTabEvent != null)
                onOpenInappTabEvent();
        }

        #region AUDIO

        public void StopAudio(string value)
        {
            // Pauses all audio globally, not just one source; ResumeAudio undoes it.
            AudioListener.pause = true;
        }

        public void ResumeAudio(string value)
        {
            AudioListener.pause = false;
        }

        #endregion

        #region Awarde video
        
        public void AwardedVideoCompleted (string value)
        {

            // AwardedVideoCalledFrom selects the reward. A value of 1 revives the character and
            // sets AwardedVideoPlayed. A value of 2 adds 150 coins, so a stored count of 40
            // becomes 190. Any other value awards nothing.
            if (PlayerPrefs.GetInt("AwardedVideoCalledFrom") == 1)
            {
                PlayerPrefs.SetInt("AwardedVideoPlayed", 1);
                GameObject.Find("InputManager").SendMessage("ReviveCharacter");
            } else if (PlayerPrefs.GetInt("AwardedVideoCalledFrom") == 2)
            {
       
                int count = PlayerPrefs.GetInt("CoinsCount", 0);
                PlayerPrefs.SetInt("CoinsCount", count + 150);
                Debug.Log("EVENT: Coins awarded");
				NativeCallsController.OpenAlert("Awarded Video", "You've got 150 coins.", "Ok");
            }
            // The flag is reset every time, so a repeated completion message cannot grant the same
            // reward twice.
            PlayerPrefs.SetInt("AwardedVideoCalledFrom", 0);
        }
        
        public void AwardedVideoCanceled (string value)
        {
            Debug.Log("EVENT: Video Canceld");
            NativeCallsController.OpenAlert("Awarded Video", "Awarded video was canceled", "Ok");
        }
        
        public void NativeDialogResult (string result)
        {
            // The result is sent to each GUI that currently exists; either one, both or neither
            // may receive it.
            GameObject missionsGUI = GameObject.Find("MissionsGUI");
    
            if (missionsGUI)
            {
                missionsGUI.SendMessage("MessageButtonPressed", result);
            }
    
            GameObject pauseGUI = GameObject.Find("PauseGUI");
    
            if (pauseGUI)
            {
                pauseGUI.SendMessage("MessageButtonPressed", result);
            }
        }

        #endregion
    }
}
