/*
 * Shows the active local player's three trade-good slots with counts and sprites, and can place a
 * selector centered over one slot by reparenting it under that slot's image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SellGoodsDisplay : MonoBehaviour {

	[SerializeField]
	private Image[] tradeGoods;

	[SerializeField]
	private Text[] tradeGoodsAmounts;

	[SerializeField]
	private GameObject tradeGoodsSelector;

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Show(int selectedgood, bool legalMove) {
		gameObject.SetActive(true);

		// A selectedgood of -1, or an illegal move, hides the selector; any other value must index
		// tradeGoods.
		if(selectedgood != -1 && legalMove) {
			tradeGoodsSelector.SetActive(true);
			tradeGoodsSelector.transform.SetParent(tradeGoods[selectedgood].transform);
			tradeGoodsSelector.transform.localPosition = Vector3.zero;
			
		} else {
			tradeGoodsSelector.SetActive(false);
		}

		for(int i = 0; i < 3; i++) {
			// Empty slots hide their count and use TradeGoods2D entry 6; filled slots use the
			// sprite at their good type index.
			if(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsAmounts[i] <= 0) {
				tradeGoodsAmounts[i].gameObject.SetActive(false);
				tradeGoods[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.TradeGoods2D[6];
			} else {
				tradeGoodsAmounts[i].gameObject.SetActive(true);
				tradeGoodsAmounts[i].text = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsAmounts[i].ToString();
				tradeGoods[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.TradeGoods2D[zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsTypes[i]];
			}
		}
	}
}
