/*
 * Describes one error entry from JSON: a version, a type number and the localization keys for its
 * message and title, with 0 or string.Empty for missing keys. ErrorId comes from the base model's
 * _int_id. Message and Title ask LocalizationManager to translate their keys each time they are
 * read.
 */
using System;
using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.EnumTypes;
using BridaFen.Common.Singleton;

namespace GameDataModel.Models
{
	public class GameErrorsModel : GameBaseModel
	{
		private int _version;
		private int _type;
		private string _messageKey;
		private string _titleKey;

		/// <summary>
		/// A missing message or title key is stored as string.Empty, and that empty key is still
		/// passed to LocalizationManager by Message and Title.
		/// </summary>
		public GameErrorsModel( InterfaceJson data ) : base( data )
		{
				_version = data.Contains( MetaErrorsModel.meta_version ) ? data.GetObject( MetaErrorsModel.meta_version ).GetInt : 0;
				_type = data.Contains( MetaErrorsModel.meta_type ) ? data.GetObject( MetaErrorsModel.meta_type ).GetInt : 0;
				_messageKey = data.Contains( MetaErrorsModel.meta_message_key ) ? data.GetObject( MetaErrorsModel.meta_message_key ).GetString : string.Empty;
				_titleKey = data.Contains( MetaErrorsModel.meta_title_key ) ? data.GetObject( MetaErrorsModel.meta_title_key ).GetString : string.Empty;
		}
		
		public int Version { get { return _version; } }
		public int Type { get { return _type; } }
		public string MessageKey { get { return _messageKey; } }
		public string TitleKey { get { return _titleKey; } }

		/// <summary>
		/// A plain cast of the record's own id to ErrorId. C# allows the cast even when no named
		/// member has that value.
		/// </summary>
		public ErrorId ErrorId { get { return (ErrorId) _int_id; } }
		public ErrorType ErrorType { get { return (ErrorType) _type; } }
		/// <summary>
		/// The text is looked up again on every read, so it follows the current language with
		/// nothing cached here.
		/// </summary>
		public string Message { get { return LocalizationManager.instance.Get(_messageKey); } }
		public string Title { get { return LocalizationManager.instance.Get(_titleKey); } }
	}
}
