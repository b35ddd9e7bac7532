namespace VelriDor
{
	/// <summary>
	/// One check charge made by a recurring schedule, one tblRecurTrans row of the GetRecurCheckTrans reply; checkid takes the place of cardid.
	/// </summary>
	public class cTblRecurringCheckTransaction : cTblRecurringTransaction
	{
		public string CheckId
		{
			get { return CardId; }
			set { CardId = value; }
		}

		public cTblRecurringCheckTransaction() : base("checkid")
		{
		}
	}
}
