/*
 * Loads account settings from the newest "*.config" file found anywhere under a directory.
 * GetOldConfigStruct reads the XML setting/value pairs into a string holder and rewrites the
 * registered URL to https. The EncryptedValues entry is then AES-decrypted, and GetSettingsValue
 * searches the result for semicolon-separated key=value pairs. Every failure, including a thrown
 * parse error, ends as a false return, and the out values may already be partly filled when that
 * happens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ElsaRa
{
	/// <summary>
	/// Raw string values as read from the XML; a field stays null when its setting is absent.
	/// </summary>
	internal class ConfigFileStructVersion1_0
	{
		public String ServerTimeOffset;
		public String OTPLength;
		public String TimeInterval;
		public String RegisteredURL;
		public String EncryptedValues;
	}
	public class AccountConfigParser
	{
		public Boolean ParseConfigVersion1_0(String configFileDir, out AccountInfo accountInfo, out String pin, out Int32 failedAttempts)
		{
			String searchPattern = "*.config";
			accountInfo = new AccountInfo();
			pin = String.Empty;
			failedAttempts = 0;

			try
			{
				DirectoryInfo appRootDir = new DirectoryInfo(configFileDir);
				String configFileToParse;

				// Sorting by creation time, newest first, makes index 0 the most recently created
				// file across all subdirectories.
				var fileList = (from file in appRootDir.GetFiles(searchPattern, SearchOption.AllDirectories)
								orderby file.CreationTime descending
								select file).ToList();
				if (fileList.Count > 0)
				{
					configFileToParse = fileList[0].FullName;

					ConfigFileStructVersion1_0 configValues = GetOldConfigStruct(configFileToParse);

					//check if encrypted values are there in the config file, if not generate it.
					if (String.IsNullOrEmpty(configValues.EncryptedValues))
					{
						// With no encrypted block there is no secret key to read, so the file is
						// treated as unusable.
						return false;
					}
					else
					{
						String decryptedValues = String.Empty;
						using (AesCryptoServiceProvider objCryptoAES = new AesCryptoServiceProvider())
						{
							objCryptoAES.Key = Utilities.GetEncryptionKeyVersion1_0();
							decryptedValues = Utilities.DecryptValue(configValues.EncryptedValues, objCryptoAES);
						}
						String settingValue = GetSettingsValue(decryptedValues, "secretKey");
						// Throwing here reaches the outer catch, so a missing secretKey yields
						// false.
						if (String.IsNullOrEmpty(settingValue))
							throw new ArgumentException();

						accountInfo.secretKey = settingValue;
						// Int32.Parse throws on a null or non-numeric setting, so OTPLength,
						// TimeInterval and ServerTimeOffset are all required for success.
						accountInfo.otpLength = Int32.Parse(configValues.OTPLength);
						accountInfo.timeInterval = Int32.Parse(configValues.TimeInterval);
						accountInfo.serverTimeOffset = Int32.Parse(configValues.ServerTimeOffset);
						accountInfo.url = configValues.RegisteredURL;
						if (String.IsNullOrEmpty(accountInfo.url))
						{
							accountInfo.accountName = Properties.Localisation.DEF_ACCOUNT_NAME;
						}
						else
						{
							try
							{
								// The URL's host becomes the account name; if Uri cannot parse the
								// URL, the default name is used and url is cleared.
								accountInfo.accountName = new Uri(accountInfo.url).Host;
							}
							catch (Exception)
							{
								accountInfo.accountName = Properties.Localisation.DEF_ACCOUNT_NAME;
								accountInfo.url = String.Empty;
							}
						}

						settingValue = GetSettingsValue(decryptedValues, "pinFlag");
						// Unlike the optional timeout, pinFlag is required: Boolean.Parse throws
						// on an empty string, which makes the whole parse fail.
						accountInfo.hasPin = Boolean.Parse(settingValue);
						Int32 timeout;
						// When timeout is missing or not numeric, the constructor default stays.
						if (Int32.TryParse(GetSettingsValue(decryptedValues, "timeout"), out timeout))
						{
							accountInfo.timeOut = timeout;
						}
						//if has pin, then check the pin value and parse
						if (accountInfo.hasPin)
						{
							settingValue = GetSettingsValue(decryptedValues, "pin");
							if (String.IsNullOrEmpty(settingValue))
								throw new ArgumentException();

							pin = settingValue;

							Int32 failedWipe;
							if (Int32.TryParse(GetSettingsValue(decryptedValues, "failedWipe"), out failedWipe))
							{
								accountInfo.failedWipe = failedWipe;
							}
							// TryParse writes 0 to failedAttempts when the value is missing or
							// invalid.
							Int32.TryParse(GetSettingsValue(decryptedValues, "failedAttempts"), out failedAttempts);
						}
					}
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception)
			{
				return false;
			}

		}

		/// <summary>
		/// Collects every "setting" element at any depth. One that lacks a name attribute or a
		/// value child throws, and the caller turns that into false. A later setting with the same
		/// name overwrites an earlier one, and unknown names are ignored.
		/// </summary>
		private ConfigFileStructVersion1_0 GetOldConfigStruct(String configFileToParse)
		{
			var keyValues = from setting in XDocument.Load(configFileToParse).Descendants("setting")
							select new { PropName = setting.Attribute("name").Value, PropVal = setting.Element("value").Value };
			var configValues = new ConfigFileStructVersion1_0();
			foreach (var pair in keyValues)
			{
				String key = pair.PropName;
				String value = pair.PropVal;
				switch (key)
				{
					case "ServerTimeOffset":
						configValues.ServerTimeOffset = value;
						break;
					case "OTPLength":
						configValues.OTPLength = value;
						break;
					case "TimeInterval":
						configValues.TimeInterval = value;
						break;
					case "RegisteredURL":
						configValues.RegisteredURL = value;
						if (!configValues.RegisteredURL.ToLower().Contains("http"))
							configValues.RegisteredURL = @"https://" + configValues.RegisteredURL;
						else
						{
							if (!configValues.RegisteredURL.ToLower().Contains("https"))
								configValues.RegisteredURL = Regex.Replace(configValues.RegisteredURL, "^http:", "https:", RegexOptions.IgnoreCase);
						}
						break;
					case "EncryptedValues":
						configValues.EncryptedValues = value;
						break;
					default:
						break;
				}
			}
			return configValues;
		}

		private String GetSettingsValue(String originalString, String key)
		{
			// Example: for "secretKey=K;pinFlag=true" and key "pinFlag", the segment
			// "pinFlag=true" is found and "true" is returned; a missing key or empty input gives
			// String.Empty.
			if (originalString.Length > 0)
			{
				List<String> keyValuePairs = new List<String>(originalString.Split(';'));
				// Matching is by substring, so the first segment containing "key=" anywhere wins. The
				// value is everything after the first "=", so a padded key keeps its trailing "=".
				String keyValuePair = keyValuePairs.Find(x => x.Contains(key + "="));
				if (String.IsNullOrEmpty(keyValuePair))
					return String.Empty;
				else
				{
					if (keyValuePair.Contains(key))
						return keyValuePair.Split(new[] { '=' }, 2)[1];
					else
						return String.Empty;
				}
			}
			else
			{
				return String.Empty;
			}
		}
	}
}
