using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Scroller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	//Swipes for changing enemies
	private bool _dragging = false;
	private bool _lerp = false;
	public int currentPage;
	public float[] pagePositionsX;
	
	private float _timeStamp = 0;
	private Vector2 _startPosition;
	private Vector2[] _pagePositions;
	public int pageCount;
	
	public float decelerationRate;
	public float fastSwipeThresholdTime;
	public float fastSwipeThresholdDistance;
	private float _fastSwipeThresholdMaxLimit = 1f;
	private float _threshold;
	
	private Vector2 _lerpTo;
	private ScrollRect _sr;
	
	public GameObject indicator1;
	public GameObject indicator2;
	public GameObject indicator3;
	
	void Start(){
		//Convert the indicated x positions of the enemies to normalized position vector
		_pagePositions = new Vector2[pageCount];
		for (int i = 0; i < pageCount; i++) {
			// y is fixed at 0.01 for every page. pagePositionsX needs at least pageCount entries.
			_pagePositions[i] = new Vector2(pagePositionsX[i], 0.01f);
		}
		
		//Set canvas elements, and indicators, based on current page enemy position
		_sr = GetComponent<ScrollRect>();
		// The current page's indicator is hidden and the others shown. Only pages 0 to 2 are
		// covered.
		if (currentPage == 0) {
			indicator1.SetActive (false);
			indicator2.SetActive (true);
			indicator3.SetActive (true);
		} else if (currentPage == 1) {
			indicator1.SetActive (true);
			indicator2.SetActive (false);
			indicator3.SetActive (true);
		} else if (currentPage == 2) {
			indicator1.SetActive (true);
			indicator2.SetActive (true);
			indicator3.SetActive (false);
		}
	}
	
	void Update(){
		//Once the page index is changed, lerp to the new page
		//Set canvas elements, and indicators, based on current page enemy position
		if(_lerp){
			// Clamped to 1 so a long frame can't step past the target. Each frame closes a
			// fraction of the remaining gap.
			float decelerate = Mathf.Min(decelerationRate * Time.deltaTime, 1f);
			_sr.normalizedPosition = Vector2.Lerp(_sr.normalizedPosition, _lerpTo, decelerate);
			
			// A squared threshold of 0.0001 means it snaps once within 0.01 of the target.
			if (Vector2.SqrMagnitude(_sr.normalizedPosition - _lerpTo) < 0.0001f)
			{
				_sr.normalizedPosition = _lerpTo;
				_lerp = false;
				//end the scroll vector
				_sr.GetComponent<ScrollRect>().velocity = Vector2.zero;  //Sets the velocity back to 0 (i.e. no motion)
			}
			
			//Set indicator based on updated page index
			if (currentPage == 0) {
				indicator1.SetActive (false);
				indicator2.SetActive (true);
				indicator3.SetActive (true);
			} else if (currentPage == 1) {
				indicator1.SetActive (true);
				indicator2.SetActive (false);
				indicator3.SetActive (true);
			} else if (currentPage == 2) {
				indicator1.SetActive (true);
				indicator2.SetActive (true);
				indicator3.SetActive (false);
			}
		}
	}
	
	//Lerps to a new page
	private void LerpToPage(int aPageIndex)
	{
		//One the lerp is set on, lerp to the new page from its last index;
		_lerpTo = _pagePositions[aPageIndex];
		_lerp = true;
		currentPage = aPageIndex;
	}
	
	//Go to next enemy
	private void NextScreen()
	{
		if (currentPage < pageCount - 1) {
			LerpToPage (currentPage + 1);
		} else {
			// At the last page it re-lerps to the same page so the view settles back.
			LerpToPage (currentPage);
		}
	}
	
	//Go to the previous enemy
	private void PreviousScreen()
	{
		if (currentPage > 0) {
			LerpToPage (currentPage - 1);
		} else {
			LerpToPage (currentPage);
		}
	}
	
	//Update to new page
	private int GetNearestPage()
	{
		//Based on the scroll rect's normalized position, the new page is determined
		float scrollX = _sr.normalizedPosition.x;
		float distance = float.MaxValue;
		// Defaults to the current page, which is returned when pageCount is 0.
		int nearestPage = currentPage;
		
		for (int i = 0; i < pageCount; ++i)
		{
			float testDist = Mathf.Abs(scrollX - pagePositionsX[i]);
			if (testDist < distance)
			{
				distance = testDist;
				nearestPage = i;
			}
		}
		return nearestPage;
	}
	
	public void OnBeginDrag(PointerEventData data)
	{
		//When the player drags
		_lerp = false;
		// The drag start is recorded on the first OnDrag, not here.
		_dragging = false;
	}
	
	public void OnDrag(PointerEventData data)
	{
		//When the player moves his/her fingers to drag
		if (!_dragging)
		{
			_dragging = true;
			// Unscaled time keeps swipe timing independent of Time.timeScale.
			_timeStamp = Time.unscaledTime;
			_startPosition = _sr.normalizedPosition;
		}
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		// A negative change means the normalized x grew, which is read as a swipe to the next
		// page.
		float change = _startPosition.x - _sr.normalizedPosition.x;
		
		//When the player lifts the finger
		if (Time.unscaledTime - _timeStamp < fastSwipeThresholdTime &&
		    Mathf.Abs(change) > fastSwipeThresholdDistance &&
		    Mathf.Abs(change) < _fastSwipeThresholdMaxLimit)
		{
			//Go to the next/previous screen, depending on left or right swipe
			if (change < 0) {
				NextScreen();
			}else {
				PreviousScreen();
			}
		}else {
			LerpToPage(GetNearestPage());
		}
		_dragging = false;
	}
	
}
