/*
 * Builds a reward from a JSON object with optional name, quantity and receipt keys. Missing keys,
 * or input that is not a JSON object, leave the defaults of null, 0 and null.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class UpsightReward  
{
	public UpsightReward(){}

	public string name {get; private set;}
	public int quantity {get; private set;}
	public string receipt {get; private set;}

	/// <summary>
	/// Parses the reward json into a C# Object
	/// </summary>
	/// <returns>The reward from json.</returns>
	/// <param name="json">Json.</param>
 	public static UpsightReward rewardFromJson(string json)
	{
		UpsightReward reward = new UpsightReward();

		Dictionary<string, object> jsonRewardsObj = Json.Deserialize(json) as Dictionary<string, object>;
		if (jsonRewardsObj!=null)
		{
			if (jsonRewardsObj.ContainsKey("name")){
				reward.name = jsonRewardsObj["name"].ToString();
			}
			if (jsonRewardsObj.ContainsKey("quantity")) {
				// The quantity is parsed from its string form: a JSON 5 becomes "5" and then 5,
				// while 2.5 makes int.Parse throw.
				reward.quantity = int.Parse(jsonRewardsObj["quantity"].ToString());
			}
			if (jsonRewardsObj.ContainsKey("receipt")) {
				reward.receipt = jsonRewardsObj["receipt"].ToString();
			}
		}

		return reward;
	}


	public override string ToString ()
	{
		return string.Format ("[UpsightReward: name={0}, quantity={1}, receipt={2}]", name, quantity, receipt);
	}
}
