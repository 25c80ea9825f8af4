using UnityEngine;
using UnityEngine.UI;
using Game.Proj.UI;

namespace Game.Base
{
	public class SlideTime : MonoBehaviour {
		public Slider timeSlider;

		private bool isOn;
		private float totalTime;
		private float elapsedTime;

		// Use this for initialization
		void Awake () {
			isOn = false;
			totalTime = 0;
		}
		
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			// Runs until the slider reaches 1, then stops and broadcasts once.
			if (isOn)
			{
				if (Mathf.Approximately(timeSlider.value, 1) == false)
				{
					elapsedTime += Time.deltaTime;
					// With totalTime 0, the ratio becomes infinite and Lerp clamps it to 1, so the
					// timer ends on the next frame.
					timeSlider.value = Mathf.Lerp(0, 1, elapsedTime / totalTime);
				}else
				{
					isOn = false;
					EventCenter.Broadcast<SlideTime>((int)EventDefine.EventSlideToValue, this);
				}
			}
		}
	
		public void StartTime(float timeDelate){
			totalTime = timeDelate;
			if (timeSlider)				
				timeSlider.value = 0;
			isOn = true;
			elapsedTime = 0;
		}
		
		/// <summary>
		/// Stops the time.
		/// </summary>
	    /// <param name="isZero">true时slidertime为0.</param>  
		public void StopTime(bool isZero){
			isOn = false;
			if (isZero && timeSlider)
			{
				timeSlider.value = 0;
				elapsedTime = 0;
			}
		}
		
		public void Resume(){
			isOn = true;
		}
		
		public float GetNowTime(){
			// Result is in milliseconds. For example, totalTime 5 with value 0.4 gives 2000.
			return totalTime * timeSlider.value * 1000;
		}
		
		public void SetTime(float timeValue){
			// Takes effect on the next Update, and only while running.
			elapsedTime = timeValue;
		}
		
		public void AddTime(float timeValue){
			elapsedTime += timeValue;
		}

		public float GetTotalTime(){
			return totalTime;
		}
	}
}
