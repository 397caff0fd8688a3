/*
 * Mirrors DownloadAssets.LoadingProgress, treated as 0 to 100, each frame as whole-number text and
 * as an image fill from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using RagdollGame.NetSystem;

public class LoaderProgressBar : MonoBehaviour
{
	[SerializeField]
	private Text ProgressBarUIText;

	[SerializeField]
	private Image ProgressBarUIImage;

	[SerializeField]
	private DownloadAssets DownloadAssetsComponent;

	void Update()
	{
		ProgressBarUIText.text = DownloadAssetsComponent.LoadingProgress.ToString("N0") + "%";
		ProgressBarUIImage.fillAmount = DownloadAssetsComponent.LoadingProgress / 100f;
	}
}
