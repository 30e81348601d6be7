/*
 * Keeps the list of OTP accounts and one shared settings record (PIN, previous PIN, failed
 * attempts, last action, last added account id) in memory, and writes both back to IConfigImpl,
 * encrypted with a single AES key, after each change. The constructor loads the settings, then the
 * accounts, and saves at once. On first run it moves a single account over from an older config
 * directory. Each method that changes data edits the list, derives the PIN rules again from the
 * accounts that have a PIN, clears the stored PIN when those rules change, and ends in Save.
 * Timeout, wipe count and PIN length are not stored; they are computed from the accounts on every
 * read.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using log4net;
using System.IO;

namespace ElsaRa
{
    public class AccountsManager : IAccounsManager
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private IConfigImpl config;

        /// <summary>
        /// One AES instance, keyed in the constructor, serves every encrypt and decrypt call, so
        /// stored data reads back only with the same key from GetEncryptionKey.
        /// </summary>
        AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
        List<AccountInfo> accountsInfo = new List<AccountInfo>();
        OtpBaseSettings otpBaseSettings = new OtpBaseSettings();
        /// <summary>
        /// PIN length cached when the PIN was last set or loaded; HasNewPinLength compares it with
        /// the length derived now from the accounts.
        /// </summary>
        private PinLength currentPinLength;
        public AccountsManager(IConfigImpl configImpl)
        {
            aes.Key = new Utilities().GetEncryptionKey();
            config = configImpl;
            if (config == null)
            {
                throw new ArgumentNullException();
            }
            // Init reads config, so the null check has to run before it.
            Init();
        }

        public int TimeOut
        {
            get
            {
                try
                {
                    // Shortest timeout among the PIN accounts, so 300 and 60 give 60. With no PIN
                    // account, Min on an empty int sequence throws, and the catch returns the
                    // 120-second default.
                    return accountsInfo.FindAll(x => x.hasPin).Min(x => x.timeOut);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    return ConstHolder.DEFAULT_TIMEOUT_TO_LOCK_APP;
                }
            }
        }

        public List<AccountInfo> AccountsInfo => accountsInfo;
            
        public bool HasPin => accountsInfo.FindIndex(x => x.hasPin) != -1;

        private bool HasNewPinLength
        {
            get
            {
                if (PINLength != currentPinLength)
                {
                    return true;
                }
                return false;
            }
        }

        public PinLength PINLength
        {
            get
            {
                var accepted = accountsInfo.FindAll(x => x.hasPin);
                if (accepted.IsEmpty())
                {
                    return PinLength.None;
                }
                else
                {
                    // The longest length any PIN account requires, so one PIN satisfies all of
                    // them; the int is cast straight to the enum.
                    return (PinLength)accepted.Max(x => x.pinLength);
                }
            }

            private set
            {
                currentPinLength = value;
            }
        }

        public string PIN
        {
            get
            {
                return otpBaseSettings.pin;
            }
            set
            {
                // The old PIN is kept first so RemoveLastAddedAccount can put it back. Assigning
                // an empty string therefore still remembers the PIN it clears.
                otpBaseSettings.prevPin = otpBaseSettings.pin;
                otpBaseSettings.pin = value;
                currentPinLength = PINLength;
                // Setting a PIN upgrades a config that was marked as version 1 during first-run
                // migration to the latest version.
                if (Version == VersionType.ConfigVersion1)
                {
                    config.Version = VersionType.ConfigVersionLast;
                }
                Save();
            }
        }

        public string PrevPIN
        {
            get
            {
                return otpBaseSettings.prevPin;
            }
        }

        public int FailedWipe
        {
            get
            {
                try
                {
                    // Lowest wipe limit over all accounts; with no accounts, Min throws and the
                    // default of 10 is returned.
                    return accountsInfo.Min(x => x.failedWipe);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    return ConstHolder.DEFAULT_FAILED_WIPE;
                }
            }
        }

        public int FailedAttempts
        {
            get
            {
                return otpBaseSettings.failedAttempts;
            }
            set
            {
                otpBaseSettings.failedAttempts = value;
                Save();
            }
        }

        public string RegistrationUrl
        {
            get
            {
                string regPath = "ReserveRegistrationUrl";

                try
                {
                    // The registry value is read only before any account exists. Otherwise, or if
                    // the read fails, the result is an empty string.
                    if (accountsInfo.IsEmpty())
                    {
                        return RegHelper.GetRegValue(ConstHolder.LM_APPLICATION_REGISTRY_PATH,
                       regPath, RegistryHive.LocalMachine) as string;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                return string.Empty;
            }
        }

        public int AccountCount => accountsInfo.Count;

        public VersionType Version => config.Version;

        public AccountAction LastAccountAction
        {
            get
            {
                return otpBaseSettings.lastAccountAction;
            }

            private set
            {
                otpBaseSettings.lastAccountAction = value;
                Save();
            }
        }

        public void ReorderItemsPositions(int oldIndex, int newIndex)
        {
            try
            {
                // newIndex counts positions after the removal, so [A,B,C] with 0 and 2 gives
                // [B,C,A]. A bad index is logged, not thrown.
                AccountInfo itemToMove = accountsInfo[oldIndex];
                accountsInfo.RemoveAt(oldIndex);
                accountsInfo.Insert(newIndex, itemToMove);
                Save();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void RemoveLastAddedAccount()
        {
            // Removes every account with the id that AddAccount recorded.
            accountsInfo.RemoveAll(x => x.accountId == otpBaseSettings.lastAddedAccountId);
            if (HasPin)
            {
                // Restoring through the PIN setter swaps pin and prevPin and saves again.
                PIN = otpBaseSettings.prevPin;
            }
            Save();
        }

        public void RemoveAccount(AccountInfo accountToDelete)
        {
            try
            {
                // Setting the action saves on its own, before the account is removed.
                LastAccountAction = AccountAction.RemoveAccount;
                accountsInfo.Remove(accountToDelete);
                // With no PIN account left, no PIN is kept. If the required length changed, for
                // example from 6 to 4 after removing the account that needed 6, the PIN is cleared
                // as well. Each clear resets the cached length, so after the first clear the
                // second check finds no change.
                if (!HasPin)
                {
                    PIN = string.Empty;
                }
                if (HasNewPinLength)
                {
                    PIN = string.Empty;
                }
                Save();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void RemoveAllAccounts()
        {
            try
            {
                // A fresh settings record drops the PIN, the counters and the last action along
                // with the accounts.
                otpBaseSettings = new OtpBaseSettings();
                accountsInfo.Clear();
                Save();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void AddAccount(AccountInfo accountToAdd)
        {
            try
            {
                LastAccountAction = AccountAction.AddAccount;
                // Recorded so RemoveLastAddedAccount can undo this add.
                otpBaseSettings.lastAddedAccountId = accountToAdd.accountId;
                accountsInfo.Add(accountToAdd);
                // A new account that raises the required length, say from 4 to 6, makes the
                // current PIN invalid.
                if (HasPin && HasNewPinLength)
                {
                    PIN = string.Empty;
                }
                Save();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void UpdateAccountInfo(AccountInfo oldAccountInfo, AccountInfo newAccountInfo)
        {
            // The action is recorded and saved even when the old entry is not found.
            LastAccountAction = AccountAction.ReEnrollAccount;
            int index = accountsInfo.IndexOf(oldAccountInfo);
            if (index == -1)
            {
                log.Error("Could not find item");
                return;
            }
            // Replacing in place keeps the account at the same position in the list.
            accountsInfo.RemoveAt(index);
            accountsInfo.Insert(index, newAccountInfo);
            if (!HasPin)
            {
                PIN = string.Empty;
            }
            if (HasNewPinLength)
            {
                PIN = string.Empty;
            }
            Save();
        }

        public void Save()
        {
            string value;
            // When the settings record fails to encrypt, BaseOtpSettings keeps its previous value.
            // An account that fails is logged and left out of the stored list.
            if (Utilities.SerializeAndEncryptObject(otpBaseSettings, aes, out value))
            {
                config.BaseOtpSettings = value;
            }else
            {
                log.Error("Could not serialize and encrypt base settings");
            }

            List<string> list = new List<string>();
            foreach (var item in accountsInfo)
            {
                value = string.Empty;
                if (Utilities.SerializeAndEncryptObject(item, aes, out value))
                {
                    list.Add(value);
                }
                else
                {
                    log.Error("Could not serialize and encrypt account info");
                }
            }
            config.AccountsList = list;

            // Nothing is written out until config.Save runs.
            config.Save();
        }

        private void Init()
        {
            // Base settings must load first: the migration in InitAccountsList writes the PIN into
            // otpBaseSettings, and InitBaseSettings would replace it. The final Save stores the
            // migrated data.
            InitBaseSettings();
            InitAccountsList();
            Save();
        }

        private bool WipeAccountsAfterFirstLaunch()
        {
            // Returns true when the machine-wide reserve registration URL is set and not empty; in
            // that case the old single-account data is not migrated.
            string regPath = "ReserveRegistrationUrl";
            try
            {
                var reg = RegHelper.GetRegValue(ConstHolder.LM_APPLICATION_REGISTRY_PATH,
                   regPath, RegistryHive.LocalMachine) as string;

                if (!string.IsNullOrEmpty(reg))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return false;
        }

        private void InitAccountsList()
        {
            try
            {
                // A null list means no accounts were ever stored in this config, so the older
                // format is looked for.
                if (config.AccountsList == null)
                {
                    // Marks the config as migrated, so the next PIN assignment upgrades it.
                    config.Version = VersionType.ConfigVersion1;
                    config.AccountsList = new List<string>();
                    AccountInfo accountInfo;
                    string pin;
                    int failedAttempts;
                    if (!WipeAccountsAfterFirstLaunch() && new AccountConfigParser().ParseConfigVersion1_0(Utilities.GetConfigFileDirVersion1_0(), out accountInfo, out pin, out failedAttempts))
                    {
                        accountsInfo.Add(accountInfo);
                        if (accountInfo.hasPin)
                        {
                            otpBaseSettings.pin = pin;
                            otpBaseSettings.failedAttempts = failedAttempts;
                        }
                        // The old per-user registry tree is removed after migrating; passing false
                        // keeps a missing key from throwing.
                        Registry.CurrentUser.DeleteSubKeyTree(ConstHolder.APPLICATION_REGISTRY_PATH, false);
                    }
                    // The old directory is deleted whether or not the migration ran.
                    var configFileDir = Utilities.GetConfigFileDirVersion1_0();
                    if (Directory.Exists(configFileDir))
                    {
                        Directory.Delete(configFileDir, true);
                    }
                }
                else
                {
                    foreach (var item in config.AccountsList)
                    {
                        AccountInfo outAccountinfo;
                        // Entries that fail to decrypt are skipped, so they are missing from
                        // storage after the next Save.
                        if (Utilities.DeserializeAndDecryptObject(item, aes, out outAccountinfo))
                        {
                            accountsInfo.Add(outAccountinfo);
                        }else
                        {
                            log.Error("Could not deserialize and decrypt account info");
                        }
                    }
                }

                // Without a PIN account, the cached length keeps its default value.
                if (HasPin)
                {
                    currentPinLength = PINLength;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void InitBaseSettings()
        {
            try
            {
                // An empty string, which is the setting's default, means nothing has been stored
                // yet.
                if (string.IsNullOrEmpty(config.BaseOtpSettings))
                {
                    otpBaseSettings = new OtpBaseSettings();
                }
                else
                {
                    if (!Utilities.DeserializeAndDecryptObject(config.BaseOtpSettings, aes, out otpBaseSettings))
                    {
                        log.Error("Could not deserialize and decrypt base settings");
                        // The failed call left the field null, so the defaults take its place.
                        otpBaseSettings = new OtpBaseSettings();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
