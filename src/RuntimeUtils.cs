using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;


    // Static class with usefull methods
    public static class RuntimeUtils
    {
		/// <summary>
		/// Normalizes text - remove all inappropriate characters.
		/// </summary>
		/// <returns>The normalize.</returns>
        /// <param name="text">Text.</param>
		public static string Normalize (string text)
		{
			// A null text throws here.
			StringBuilder bldr = new StringBuilder ();
			// FormKD splits letters from their accents and compatibility forms, and the filter
			// keeps letters and digits of any script plus every char below 128. Example: "é"
			// becomes "e" plus a combining accent, and the accent is dropped.
			bldr.Append (text.Normalize (System.Text.NormalizationForm.FormKD).Where (x => char.IsLetterOrDigit (x) || x < 128).ToArray ());
			return bldr.ToString ();
		}

		/// <summary>
		/// Plays every UITweener in the hierarchy whose tweenGroup matches and leaves the rest
		/// untouched. A null target does nothing.
		/// </summary>
		public static void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)  {
			if(tweenTarget == null)  {
				return;
			}
			UITweener[] tweeners = tweenTarget.GetComponentsInChildren<UITweener>();
			NGUITools.SetActive(tweenTarget,true);
			if(tweeners.Length>0)      {
				bool hierarchyVisible = false;
				for(int i=0,cnt=tweeners.Length; i<cnt; i++){
					UITweener current = tweeners[i];
					if(current.tweenGroup == tweenGroup){
						if(!hierarchyVisible && !NGUITools.GetActive(tweenTarget))
						{ // Something is to be seen
							hierarchyVisible=true;
							NGUITools.SetActive(tweenTarget,true);
						}
						// true plays towards the tween's end state, false plays back towards its
						// start.
						current.Play(forward);
					}
				} // End of scope
			} // End of if
		} // End of function


        // Formats time
        public static string FormatTime(float time)
        {
            // TimeSpan.FromSeconds throws on NaN and on infinity, so those cases, and zero, print
            // a placeholder.
            if (time == 0 || float.IsNaN(time) || float.IsInfinity(time)) {
                return "--:--:--";
            }
            // Hours are dropped and milliseconds cut to hundredths: 3725.5 s gives "02:05:50".
            TimeSpan timeSpan = TimeSpan.FromSeconds(time);
            return string.Format("{0:D2}:{1:D2}:{2:D2}",
                timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
        }

		/// <summary>
		/// Moves only x of grid's parent, which must exist, so the item lands at the parent's local
		/// x origin. 13f is the spring strength.
		/// </summary>
		public static void ScrollToObject(GameObject grid, GameObject obj)
		{
			Vector3 center = obj.transform.position; // gets the global position of the corresponding weapon icon
			Vector3 localPos = grid.transform.parent.InverseTransformPoint(center); // transfer the global position inside the scroll view and gets the local position
			SpringPanel.Begin(grid.transform.parent.gameObject, //begin the spring animation which moves the icons
			                  new Vector3(-localPos.x, grid.transform.parent.localPosition.y, 
			            grid.transform.parent.localPosition.z), 13f); //set the direction to where they should move
		} // End of function

		/// <summary>
		/// Vertical counterpart: only y of the parent changes.
		/// </summary>
		public static void ScrollToObjectHorizontal(GameObject grid, GameObject obj)
		{
			Vector3 center = obj.transform.position; // gets the global position of the corresponding weapon icon
			Vector3 localPos = grid.transform.parent.InverseTransformPoint(center); // transfer the global position inside the scroll view and gets the local position
			SpringPanel.Begin(grid.transform.parent.gameObject, //begin the spring animation which moves the icons
			                  new Vector3(grid.transform.parent.localPosition.x,-localPos.y, 
			            grid.transform.parent.localPosition.z), 13f); //set the direction to where they should move
		} // End of function

		/// <summary>
		/// Breadth-first walk that includes the base and inactive children, because GetChild
		/// returns them too. Results come level by level.
		/// </summary>
		public static List<T> FindAllComponentsInHierarchyOfType<T>(Transform baseTransform)
			where T: UnityEngine.Component
		{
			List<T> components = new List<T>();
			LinkedList<Transform> usableTransforms = new LinkedList<Transform>();
			usableTransforms.AddLast(baseTransform);
			while(usableTransforms.Count > 0) {
				Transform t = usableTransforms.First.Value;
				usableTransforms.RemoveFirst();
				for(int i = 0; i < t.childCount; ++i) {
					usableTransforms.AddLast(t.GetChild(i));
				}
				components.AddRange(t.GetComponents<T>());
			}
			return components;
		}
    }
