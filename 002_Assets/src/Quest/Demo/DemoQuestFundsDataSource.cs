using System.Collections.Generic;

// The demo quests' funds: a balance and the transactions made since the quest system last looked.
public class DemoQuestFundsDataSource : IQuestDataSource
{
	private static DemoQuestFundsDataSource sm_instance;
	public static DemoQuestFundsDataSource Instance
	{
		get
		{
			if (sm_instance == null)
			{
				sm_instance = new DemoQuestFundsDataSource();
			}
			return sm_instance;
		}
	}

	private int m_funds;
	public int Funds { get { return m_funds; } }

	private Queue<int> m_transactions = new Queue<int>();
	public Queue<int> Transactions { get { return m_transactions; } }

	private bool m_hasUpdated;
	bool IQuestDataSource.HasUpdated { get { return m_hasUpdated; } }

	void IQuestDataSource.ClearPerFrameData()
	{
		m_transactions.Clear();
		m_hasUpdated = false;
	}

	public void GiveFunds(int value)
	{
		m_funds += value;
		m_transactions.Enqueue(value);
		m_hasUpdated = true;
	}

	public void SpendFunds(int value)
	{
		m_funds -= value;
		m_transactions.Enqueue(-value);
		m_hasUpdated = true;
	}
};
