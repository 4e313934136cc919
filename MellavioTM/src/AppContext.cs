/*
 * Holds one shared app-wide context: the signed-in account, cached in memory and saved as JSON in
 * device preferences, plus a settable list of transaction responses. The account is loaded lazily
 * on first read, and setting it to null removes the saved entry.
 */
using Mellavio.TM.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace Mellavio.TM
{
	internal sealed class AppContext
	{
		const string ACCOUNT_KEY = "account";
		private Account _account;

		public List<TransactionResponse> TransactionResponses { get; set; }
		public static readonly AppContext Current = new AppContext();

		private AppContext() { }

		public Account Account
		{
			get
			{
				if(_account == null)
				{
					// When nothing is saved, or the saved text is blank, the field stays null, so
					// each later read checks preferences again until an account is set.
					var data = Preferences.Get(ACCOUNT_KEY, null);
					if (!string.IsNullOrWhiteSpace(data))
					{
						_account = JsonConvert.DeserializeObject<Account>(data);
					}
				}
				return _account;
			}
			set
			{
				_account = value;
				if(_account == null)
				{
					Preferences.Remove(ACCOUNT_KEY);
				} else
				{
					var data = JsonConvert.SerializeObject(_account);
					Preferences.Set(ACCOUNT_KEY, data);
				}
				
			}
		}

	
	}
}
