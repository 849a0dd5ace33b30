/*
 * On each enable, shows a random translated tip; Random.Range excludes its integer maximum, so ids
 * run from 1 to NumberOfTips.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LoadingTipPopulator : MonoBehaviour
{
	public int NumberOfTips = 20;

	private void OnEnable()
	{
		GetComponent<Text>().text = Data.Database.Instance.GetData<Data.StringTableData>().Translate("ID_LOADING_TIP_" + Random.Range(1, NumberOfTips + 1));
	}
}
