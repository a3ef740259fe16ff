using System.Collections.Generic;

namespace Utils
{
	public abstract class SequenceItem
	{
		private bool m_parallel;

		/// <summary>
		/// A parallel item runs together with the item before it.
		/// </summary>
		public SequenceItem(bool parallel)
		{
			m_parallel = parallel;
		}

		public bool parallel
		{
			get { return m_parallel; }
		}

		public abstract bool IsDone();
	}

	/// <summary>
	/// Runs items one after another, or together when parallel; done items leave.
	/// </summary>
	public class Sequencer<T> where T : SequenceItem
	{
		private List<T> m_items = new List<T>();

		public void AddLast(T item)
		{
			m_items.Add(item);
		}

		public void Clear()
		{
			m_items.Clear();
		}

		public virtual void Update()
		{
			m_items.RemoveAll(item => item.IsDone());
		}

		public T GetCurrentItem()
		{
			return m_items.Count > 0 ? m_items[0] : null;
		}

		/// <summary>
		/// The first item and each parallel item right after it.
		/// </summary>
		public IEnumerable<T> GetCurrentItems()
		{
			for(int i = 0; i < m_items.Count && (i == 0 || m_items[i].parallel); i++)
			{
				yield return m_items[i];
			}
		}
	}
}
