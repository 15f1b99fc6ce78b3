namespace GameDataModel.Models
{
    using System;

    using GameDataModel.EnumTypes;
    using GameDataModel.Metas;
    using UnityEngine;

    /// <summary>
    /// Game constant model.
    /// </summary>
    public class GameConstantModel : GameBaseModel
    {
        #region Variables

        /// <summary>
        /// Read-only constant: the value is kept as text, and Type says which typed getter returns
        /// it.
        /// </summary>
        private int _version;
        private int _type;
        private string _value;

        #endregion
        
        #region Initializtion

        /// <summary>
        /// Creates a new instance of <see cref="GameConstantModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameConstantModel (GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _version = data.Contains(MetaConstantModel.meta_version) ? data.GetObject(MetaConstantModel.meta_version).GetInt : 0;
            _type    = data.Contains (MetaConstantModel.meta_type) ? data.GetObject(MetaConstantModel.meta_type).GetInt : 0;
            // The raw text is stored unparsed; parsing happens again on every read of Int or
            // Float.
            _value   = data.Contains(MetaConstantModel.meta_value) ? data.GetObject(MetaConstantModel.meta_value).GetString : string.Empty;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Getter for version: meta_version.
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version { get { return _version; } }
        
        /// <summary>
        /// Getter for Type: meta_type.
        /// Default value: 0
        /// </summary>
        /// <value>The type.</value>
        public int Type { get { return _type; }  }
        
        /// <summary>
        /// Getter for Value: meta_value.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get { return _value; } }

        /// <summary>
        /// Getter for the value type.
        /// </summary>
        /// <value>The type of the primitive.</value>
        public ConstantType PrimitiveType { get { return (ConstantType)_type; } }

        /// <summary>
        /// Getter for Int value of the constant.
        /// </summary>
        /// <value>The int.</value>
        public int Int
        {
            get 
            {
                // Reading Int on a constant of a different type returns 0 silently, with no log.
                if (PrimitiveType != ConstantType.INT)
                {
                    return 0;
                }

                float value = 0f;
                // Parsed as a float and then truncated toward zero, so "3.9" gives 3 and "-3.9"
                // gives -3; TryParse uses the current culture's decimal separator.
                if (!float.TryParse(_value, out value))
                {
                    // When parsing fails, an error is logged and value stays 0, so the getter
                    // returns 0 rather than throwing.
                    Log.Error(">>>GameConstantModel.Int:: Error Trying to parse Int={0}", _value);
                }
                return (int)value;
            }
        }

        /// <summary>
        /// Getter for Float value of the constant.
        /// </summary>
        /// <value>The float.</value>
        public float Float
        {
            get 
            {
                // A type mismatch returns 0f silently, the same as a failed parse, so the two
                // cases cannot be told apart from the result.
                if (PrimitiveType != ConstantType.FLOAT)
                {
                    return 0f;
                }

                float value = 0f;
                if (!float.TryParse(_value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                {
                    Log.Error(">>>GameConstantModel.Float:: Error Trying to parse Float={0}", _value);
                }
                return value;
            }
        }

        /// <summary>
        /// Getter for String value of the constant.
        /// </summary>
        /// <value>The str.</value>
        public string String
        {
            get
            {
                // Returns an empty string for non-STRING constants, so an empty result may mean
                // either an empty value or the wrong type.
                if (PrimitiveType != ConstantType.STRING)
                {
                    return string.Empty;                  
                }

                return _value;
            }
        }

        #endregion
    }
}
