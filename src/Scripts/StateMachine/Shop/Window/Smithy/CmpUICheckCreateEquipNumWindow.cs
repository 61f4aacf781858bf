/*
 * Confirmation window for crafting one kind of equipment in a chosen quantity. OpenWindow keeps
 * the master data and passes one-element arrays to the shared confirmation base. Request later
 * reads that master data to send the materials scaled by the quantity. On success, Respond reports
 * through createDelegate_.
 */
using System;
using System.Linq;

/// <summary>
/// Window(鍛冶屋_装備作成確認): 作る装備と個数、必要ゴールド. 素材は鍛冶場の在庫から使う.
/// </summary>
public class CmpUICheckCreateEquipNumWindow : CmpUICheckSmithyWindow
{
	public delegate void OnCreateDelegate();

	/// <summary>作成成功時のデリゲート.</summary>
	public OnCreateDelegate createDelegate_ = null;

	/// <summary>装備データ.</summary>
	MasterFitmentData fitmentData_ = null;

	public void OpenWindow(MasterFitmentData _fitmentData, int _num)
	{
		fitmentData_ = _fitmentData;
		// The gold is price times quantity: price 300 for 3 pieces gives 900.
		OpenWindow(new[] { _fitmentData.name_ }, new[] { _fitmentData.id_ }, new[] { _num }, _fitmentData.price_ * _num);
	}

	protected override void Request(Action<API.Response> _callback)
	{
		API.MakeMaterial[] materials = fitmentData_.makeMaterial_;
		// Each material amount is per piece, times the count: 2 per piece for 3 pieces sends 6.
		// fitmentData_ must already be set by OpenWindow.
		Singleton<API.Connector>.instance.CreateFitment(_callback, ids_[0], nums_[0], materials.Select(_m => _m.id_).ToArray(), materials.Select(_m => _m.num_ * nums_[0]).ToArray(), gold_);
	}

	protected override void Respond()
	{
		// This override replaces the base Respond, so respondDelegate_ is not called for this
		// window.
		if (createDelegate_ != null)
		{
			createDelegate_();
		}
	}
}
