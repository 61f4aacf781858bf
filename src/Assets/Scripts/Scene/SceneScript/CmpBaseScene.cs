using UnityEngine;

/// <summary>
/// 各シーンのスクリプトの基底クラス.
/// Unityのメッセージを_Awake/_Start/_Update/_OnDestroyに渡す.
/// </summary>
public class CmpBaseScene : MonoBehaviour
{
	protected void Awake()
	{
		_Awake();
	}

	protected void Start()
	{
		_Start();
	}

	protected void Update()
	{
		_Update();
	}

	protected void OnDestroy()
	{
		_OnDestroy();
	}

	public virtual void _Awake() { }

	public virtual void _Start() { }

	public virtual void _Update() { }

	public virtual void _OnDestroy() { }
}
