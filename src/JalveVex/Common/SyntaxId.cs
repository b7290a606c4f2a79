/*
 * Enumerates categories of source text, such as strings, numbers and comments.
 */
namespace JalveVex.Common
{
    public enum SyntaxId
    {
        defaulttext,
        idents,
        strings,
        numbers,
        comments,
        reswords,
        symbol,
        whitespace,
        directives,
        Type,
        XmlAttribute,
        XmlValue,
        NoStringString,
        /// <summary>
        /// These aliases reuse earlier values, so Null equals defaulttext (0).
        /// </summary>
        Null = defaulttext,
        Keyword = reswords,
        String = strings,
        Comment = comments
    }
}
