/*
 * Base schema for one stored collection: subclasses give its name and its columns in long and
 * short form, and a static flag shared by every subclass picks which form the key properties and
 * Fields return.
 */
namespace GameDataModel.Metas
{
    public abstract class MetaBaseDefinition
    {
		protected const string _meta_id = "id";
        protected const string _meta_short_id = "id";
        protected static bool useShortKeys;

        public abstract string CollectionName{get;}
        public abstract string[] FullFields{get;}
        public abstract string[] ShortFields{get;}
        protected string[] selectedFields;

        public void UseShortKeys(bool useShort)
        {
            // The flag is static, but only this instance's selectedFields is updated; other
            // instances keep the list they last chose.
            MetaBaseDefinition.useShortKeys = useShort;

            if (useShortKeys)
            {
                selectedFields = ShortFields;
            }
            else
            {
                selectedFields = FullFields;
            }
        }

        public string[] Fields
        {
            get
            {
                // Lazily selects long keys, which also sets the shared flag to long for all
                // classes.
                if(selectedFields == null) UseShortKeys(false);

                return selectedFields;
            }
        }

        public static string meta_id
        {
            get
            {
            	if(useShortKeys) return _meta_short_id;
				return _meta_id;
            }
        }

    }
}
