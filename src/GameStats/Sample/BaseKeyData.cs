/*
 * Base for a module's key stats, held as string pairs and converted to and from JSON.
 */
using System.Collections.Generic;

namespace GameStats.Sample
{
    public abstract class BaseKeyData
    {
        protected StringJSONHelper jsonHelper;
        protected Dictionary<string, string> dictData;

        public BaseKeyData()
        {
            jsonHelper = new StringJSONHelper();
            dictData = new Dictionary<string, string>();

            // This runs inside the base constructor. The derived field initializers have run by
            // then, but the derived constructor body has not.
            setupDictionary();
        }

        public Dictionary<string, string> Data { get { return dictData; } }

        protected abstract void setupDictionary();

        public abstract string GetDataAsJSON();
        public abstract void SetJSONData(LitJson.JsonData jData);
    }
}
