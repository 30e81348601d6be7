/*
 * Plain data holders: OtpBaseSettings keeps pin and last-account state, and AccountInfo keeps one
 * account's OTP settings.
 */
using System;

namespace ElsaRa
{
	public class OtpBaseSettings
	{
		public string pin;
		public string prevPin;
		public int failedAttempts;
		public string lastAddedAccountId;
		public AccountAction lastAccountAction;
		public OtpBaseSettings()
		{
			pin = string.Empty;
			prevPin = string.Empty;
			failedAttempts = 0;
			lastAddedAccountId = string.Empty;
			lastAccountAction = AccountAction.None;
		}
	}

	[Serializable]
    public class AccountInfo
    {
        public string accountId;
        public string accountName;
        public string secretKey;
		public string url;
		public bool hasPin;
		public int pinLength;
		public int otpLength;
		public int timeInterval;
		public int serverTimeOffset;
		public int timeOut;
		public int failedWipe;

		public AccountInfo()
        {
			// Each instance gets a new GUID id. The timeOut, failedWipe and timeInterval defaults
			// come from ConstHolder, while otpLength, serverTimeOffset, url and accountName stay 0
			// or null until set.
			accountId = Guid.NewGuid().ToString();
			hasPin = false;
			pinLength = (int)PinLength.FourDigit;
			failedWipe = ConstHolder.DEFAULT_FAILED_WIPE;
			timeOut = ConstHolder.DEFAULT_TIMEOUT_TO_LOCK_APP;
			timeInterval = ConstHolder.DEFAULT_TIME_OTP_GENERATION_INTERVAL;
			secretKey = String.Empty;
		}
    }

	
}
