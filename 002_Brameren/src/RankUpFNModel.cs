/*
 * Network model with only a constructor that passes the user dataset to its base.
 */
using Brameren;
using UnityEngine;

public class RankUpFNModel : BaseFoxgloveNetworkModel
{
	public RankUpFNModel(Dataset userData) : base(userData)
	{
	}
}
