using UnityEngine;
using UnityEngine.UI;

namespace Game.Base
{
	public class SlideTime : MonoBehaviour {
		public Slider timeSlider;

		private bool isOn;
		private float laterTime;
		private float tmpTime;

		// Use this for initialization
		void Awake () {
			isOn = false;
			laterTime = 0;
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
					tmpTime += Time.deltaTime;
					// With laterTime 0, the ratio becomes infinite and Lerp clamps it to 1, so the
					// timer ends on the next frame.
					timeSlider.value = Mathf.Lerp(0, 1, tmpTime / laterTime);
				}else
				{
					isOn = false;
					EventCenter.Broadcast<SlideTime>(998, this);
				}
			}
		}
	
		public void StartTime(float timeDelate){
			laterTime = timeDelate;
			if (timeSlider)				
				timeSlider.value = 0;
			isOn = true;
			tmpTime = 0;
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
				tmpTime = 0;
			}
		}
		
		public void Resume(){
			isOn = true;
		}
		
		public float GetNowTime(){
			// Result is in milliseconds. For example, laterTime 5 with value 0.4 gives 2000.
			return laterTime * timeSlider.value * 1000;
		}
		
		public void SetTime(float timeValue){
			// Takes effect on the next Update, and only while running.
			tmpTime = timeValue;
		}
		
		public void AddTime(float timeValue){
			tmpTime += timeValue;
		}

		public float GetTotalTime(){
			return laterTime;
		}
	}
}
