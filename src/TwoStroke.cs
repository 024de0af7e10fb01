/*
 * Drives a number traced in two parts. At first only trace5_1 accepts paint. When it completes,
 * part one's Number is hidden, part two's key points are shown, and trace5_2 is enabled. When
 * trace5_2 completes, onTraceEnd receives this transform.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TwoStroke : Number {
	public PaintCheckerFromTexture trace5_1;
	public PaintCheckerFromTexture trace5_2;
	// Use this for initialization
	void Start () {
		trace5_1.enabled = true;
		trace5_2.enabled = false;

		trace5_1.onPaintEnd = OnPaintEnd;
		trace5_2.onPaintEnd = OnPaintEnd;

		HideKeyPoints (this.transform.Find ("1/Number/KeyPointNode"));
		HideKeyPoints (this.transform.Find ("2/Number/KeyPointNode"));
	}

	public void ShowKeyPoints(){
		ShowKeyPoints (this.transform.Find ("1/Number/KeyPointNode"), delegate {
			trace5_1.ShowBear();
		});
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Both checkers share this handler, so the reference compared picks the step. Any other
	/// checker is ignored.
	/// </summary>
	public void OnPaintEnd( PaintCheckerFromTexture pct ){
		if(pct == trace5_1){
			trace5_1.transform.parent.Find("Number").gameObject.SetActive(false);
			trace5_1.enabled = false;
			trace5_1.HideBear();

			ShowKeyPoints(this.transform.Find("2/Number/KeyPointNode"),delegate {
				trace5_2.enabled = true;
				trace5_2.ShowBear();
			});
		}else if(pct == trace5_2){
			trace5_2.enabled = false;
			trace5_2.HideBear();
			if(onTraceEnd!=null){
				onTraceEnd(transform);
			}
		}
	}

	public override void SetBear (Transform bear)	{
	}
}
