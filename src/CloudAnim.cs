/*
 * Moves a UI element back and forth along x around its starting anchored position, mirroring it
 * horizontally each time it reaches an end.
 */
using UnityEngine;

public class CloudAnim : MonoBehaviour {

	public float targetPosX;
	public float speed;
	/// <summary>
	/// 0 moves toward start plus targetPosX; any other value moves toward start minus targetPosX.
	/// </summary>
	public int movementIndex;

	private float firstXPos;

	// Use this for initialization
	void Start () {
		firstXPos = GetComponent<RectTransform>().anchoredPosition.x;
	}
	
	// Update is called once per frame
	void Update () {
		if (movementIndex == 0) {
			GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards (GetComponent<RectTransform> ().anchoredPosition,
				new Vector2 (firstXPos + targetPosX, GetComponent<RectTransform> ().anchoredPosition.y), Time.deltaTime * speed);
			// The turn happens once within 5 units of the end; negating x scale mirrors the
			// element, while y and z scale are reset to 1.
			if (Mathf.Abs (GetComponent<RectTransform> ().anchoredPosition.x - (firstXPos + targetPosX)) < 5) {
				movementIndex = 1;
				GetComponent<RectTransform> ().localScale = new Vector3 (-GetComponent<RectTransform> ().localScale.x, 1, 1);
			}
		} else {
			GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards (GetComponent<RectTransform> ().anchoredPosition,
				new Vector2 (firstXPos - targetPosX, GetComponent<RectTransform> ().anchoredPosition.y), Time.deltaTime * speed);
			if (Mathf.Abs (GetComponent<RectTransform> ().anchoredPosition.x - (firstXPos - targetPosX)) < 5) {
				movementIndex = 0;
				GetComponent<RectTransform> ().localScale = new Vector3 (-GetComponent<RectTransform> ().localScale.x, 1, 1);
			}
		}
	}
}
