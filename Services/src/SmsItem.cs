/*
 * Holds one text message's sender address, body, sent time and received time, all set once by the
 * constructor and read-only afterwards.
 */
using System;

namespace Services
{
	public class SmsItem
	{
		public string Address { get; }

		public string Body { get; }

		public DateTime SentTime { get; }

		public DateTime ReceivedTime { get; }

		public SmsItem(
			string address,
			string body,
			DateTime sentTime,
			DateTime receivedTime)
		{
			Address = address;
			Body = body;
			SentTime = sentTime;
			ReceivedTime = receivedTime;
		}
	}
}
