/*
 * A base asset with an id and a Disable flag; isValid is true unless the record is disabled. The
 * period subclass also requires now to fall within the half-open range from start to end, with
 * both dates parsed from text on each access.
 */
namespace Zalriro
{
	using System;
	using UnityEngine;

	public class RecordObject : ScriptableObject
	{
		[SerializeField]
		public string Id;
		[SerializeField]
		public bool Disable;

		public bool isValid()
		{
			return !Disable;
		}
	}

	public class PeriodRecordObject : RecordObject
	{
		[SerializeField]
		public string StartDateText;
		[SerializeField]
		public string EndDateText;

		public DateTime StartDate
		{
			get
			{
				return DateTime.Parse(StartDateText);
			}
		}

		public DateTime EndDate
		{
			get
			{
				return DateTime.Parse(EndDateText);
			}
		}

		public bool isValid(DateTime now)
		{
			return (StartDate <= now) && (now < EndDate) && isValid();
		}
	}
}
