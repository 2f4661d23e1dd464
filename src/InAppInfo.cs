/*
 * Holds one coin package from the price list and writes its coin total and price into a shop
 * item's labels.
 */
using UnityEngine;

public class InAppInfo 
{
	public string name;
	public int count;
	public int count_total;
	public float cost;

	public InAppInfo(JSON json)
	{
		name = json.ToString("packet");
		count = json.ToInt("coins");
		// The price list writes "4.99" whatever the device culture.
		cost = float.Parse(json.ToString("price"), System.Globalization.CultureInfo.InvariantCulture);
		count_total = json.ToInt("coins_total");
	}

	public void FillPrice(Transform trans)
	{
		UILabel[] labels = trans.gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel l in labels)
		{
			// Only LabelCoins gets the total, e.g. 12000 as '12,000'; every other label under the
			// item gets the price, e.g. 4.99 as '$4.99' and 5 as '$5'.
			if (l.name == "LabelCoins") 
				l.text = string.Format("{0:N0}", count_total);
			else
				l.text = string.Format("{0:$0.##}", cost);
		}
	}
}
