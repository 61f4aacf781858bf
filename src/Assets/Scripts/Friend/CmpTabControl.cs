/*
 * Shows the selected look of one tab button while its toggle reports selected.
 */
using UnityEngine;

/// <summary>
/// タブのボタン一つ. 選ばれている間は選択中の見た目(selectObj_)を出す.
/// </summary>
public class CmpTabControl : MonoBehaviour
{
	public GameObject selectObj_;

	public void OnTabToggleChangeDelegate(bool _select)
	{
		selectObj_.SetActive(_select);
	}
}
