/*
 * Matches and replaces text by key and value pairs.
 */
namespace App.Resources {
    #region Using directives


    #endregion

    interface ITextMatcher {
        bool Matches(string key, string value);
        void Replace(string key, string value);
    }
}
