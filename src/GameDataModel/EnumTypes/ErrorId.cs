/*
 * Numbers error ids 1 to 28 with no gaps: required updates, missing metadata or version, currency
 * shortfalls overall and for gems, gold and stamina, reserve space, bank faults, network and
 * maintenance, several authentication sources, missing headers, session problems and a silent
 * error.
 */
namespace GameDataModel.EnumTypes
	{
	public enum ErrorId
		{
		BinaryVersionUpdateRequired = 1,
		DataModelUpdateRequired = 2,
		MetadataValueNotFound = 3,
		NoDataModelVersionReceived = 4,
		NotEnoughCurrency = 5,
		NotEnoughCurrency_Gems = 6,
		NotEnoughCurrency_Gold = 7,
		NotEnoughCurrency_Stamina = 8,
		NotEnoughReserveSpace = 9,
		MissingParameterError = 10,
		UnexpectedError = 11,
		MaintanceError = 12,
		BankError_Spend = 13,
		BankError_Comunication = 14,
		NetworkError = 15,
		Maintenance = 16,
		Authentification = 17,
		BankError_Disabled = 18,
		BankError_RateLimited = 19,
		BankError_InsufficientFunds = 20,
		Authentification_Mobage = 21,
		Authentification_Facebook = 22,
		Authentification_Server = 23,
		Authentification_Cancel = 24,
		MissingHeader = 25,
		Session_NotLoggedIn = 26,
		Session_OauthTokenNoMatch = 27,
		SilentError = 28
		}
	}
