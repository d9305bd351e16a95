/*
 * Moves a ball object across a grid of marker objects, where five depth markers supply its z and
 * five length markers supply its x. Start gathers the markers into two lists indexed 0 to 4 and
 * places the ball. setBall then tweens the ball to one marker pair with a small random sideways
 * offset, spins it in proportion to how far the index moved, and plays its audio. goal snaps the
 * ball back to the first length marker.
 */
using UnityEngine;
using System.Collections;

public class Ball : MonoBehaviour {

	private int posBallX = 0; //posición en x
	private int posBallLastX = 0; //posición en x
	private int posBallZ = 2; //posición en z
	private int posBallLastZ = 2; //posición en z
	private AudioSource audioObject;
	public GameObject marcaf0;
	public GameObject marcaf1;
	public GameObject marcaf2;
	public GameObject marcaf3;
	public GameObject marcaf4;
	public GameObject marcal0;
	public GameObject marcal1;
	public GameObject marcal2;
	public GameObject marcal3;
	public GameObject marcal4;
	private float incY = 0;
	private float diffX = 0;

	[SerializeField]
	private float highlightMovementTime = 0.75f;

	ArrayList fondo = new ArrayList();
	ArrayList largo = new ArrayList();


	void Start () {
		audioObject = GetComponent<AudioSource>();
		gameObject.transform.localPosition = new Vector3(marcal0.transform.localPosition.x,gameObject.transform.localPosition.y,marcaf2.transform.localPosition.z);

		fondo.Add(marcaf0);
		fondo.Add(marcaf1);
		fondo.Add(marcaf2);
		fondo.Add(marcaf3);
		fondo.Add(marcaf4);

		largo.Add(marcal0);
		largo.Add(marcal1);
		largo.Add(marcal2);
		largo.Add(marcal3);
		largo.Add(marcal4);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setBall (int posX, int posZ, int posesion) {

		if (incY == 0) {
			// Computed only on the first call, from the marker at the index held before this call
			// updates it, so every later move keeps that same height.
			incY = ((GameObject)largo [posBallX]).transform.position.y+0.5f;
		}
		diffX = 1.5f;

		posBallX = posX;
		// When posesion is not 1, indices 1 to 4 are mirrored (1↔4, 2↔3); 0 keeps the value
		// assigned just above.
		if (posesion == 1) {
			posBallX = posX;
		} else if (posX == 1) {
			posBallX = 4;
		} else if (posX == 2) {
			posBallX = 3;
		} else if (posX == 3) {
			posBallX = 2;
		} else if (posX == 4) {
			posBallX = 1;
		}
		posBallZ = posZ;

		float dx = ((GameObject)largo [posBallX]).transform.position.x;
		// The integer overload excludes 3, so 0 shifts the ball left by diffX, 1 shifts it right,
		// and 2 leaves it on the marker.
		int rdm = Random.Range(0,3);
		if (rdm == 0) {
			dx -= diffX;
		} else if (rdm == 1) {
			dx += diffX;
		}

		Vector3 vect = new Vector3 (dx, incY, ((GameObject)fondo [posBallZ]).transform.position.z);

		// Example: lastX 0 to X 3 gives 30, and a z jump of 2 adds 10, so rt is 40 and RotateBy
		// gets (0, 4, 40); a z change of 1 adds nothing.
		float rt = Mathf.Abs(posBallLastX - posBallX)*10;
		if(Mathf.Abs(posBallLastZ - posBallZ) > 1){
			rt += Mathf.Abs(posBallLastZ - posBallZ) * 5;
		}

		iTween.MoveTo(gameObject, vect, highlightMovementTime);
		iTween.RotateBy(gameObject, new Vector3(0f, rt/10f, rt), highlightMovementTime);

		audioObject.Play();
	}
	public void goal () {
		posBallX = 0;
		posBallLastX = 0;
		posBallZ = 2;
		posBallLastZ = 2;
		gameObject.transform.position = new Vector3(marcal0.transform.position.x,gameObject.transform.position.y,marcal0.transform.position.z);
	}
}
