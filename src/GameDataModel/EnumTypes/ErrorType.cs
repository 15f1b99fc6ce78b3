/*
 * Names failure kinds as codes; Unknown is fixed at zero, so a default-initialized value reads as
 * Unknown.
 */
namespace GameDataModel.EnumTypes
{
	public enum ErrorType
	{
		Unknown = 0,
		BinaryVersionUpdateRequired,
		DataModelUpdateRequired,
		MetadataValueNotFound,
		NoDataModelVersionReceived,
		NotEnoughCurrency,
		NotEnoughReserveSpace,
		MissingParameterError,
		UnexpectedError,
		BankError,
		NetworkError,
		Maintenance,
		Authentification,
		MissingHeader,
		Session
	}
}
