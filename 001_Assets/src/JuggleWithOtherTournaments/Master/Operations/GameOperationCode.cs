namespace Master.Operations
{
	public enum GameOperationCode : byte
	{
		GetProperties,
		SetProperties,
	}
}
