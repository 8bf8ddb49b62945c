/*
 * After 0.3 seconds, fades the Image and slides it to local y 100, then destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TBtext : MonoBehaviour
{
	private void Start()
	{
		Invoke("onstmv", 0.3f);
	}

	private void onstmv()
	{
		GetComponent<Image>().DOFade(0.2f, 0.95f);
		transform.DOLocalMoveY(100f, 1f).OnComplete(delegate
		{
			Destroy(gameObject);
		});
	}
}
