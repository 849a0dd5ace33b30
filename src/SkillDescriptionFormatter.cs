using UnityEngine;
using System;

using System.Reflection;

/// <summary>
/// Expands {path:format} tags in localised skill text using the card's properties. The Q and P
/// formats render percentages.
/// </summary>
public class SkillDescriptionFormatter : IFormatProvider, ICustomFormatter {

    #region IFormatProvider Members

    public object GetFormat(Type formatType){
        if (formatType == typeof(ICustomFormatter)){
            return this;
        }
        else {
            return null;
        }
    }

    #endregion

    #region Card Formatting

    // Replaces each {property:formatter} tag in the format string with the value of the card's property:
    // 1) property = "s.p" where s is a property of the card and p is a property of s
    // 2) formatter = "Q6" where Q means format as a multiplier and 6 is the number of places. This is optional
    public string Format(string format, Data.Card card)
    {
        // look for the first open curly bracket
        var startIndex = format.IndexOf('{');

        while (startIndex >= 0)
        {
            // look for the end bracket
            var endIndex = format.IndexOf('}', startIndex);

            // check the string is valid
            if (endIndex >= 0)
            {
                // define what we'll be replacing
                string outString = string.Empty;

                // first split out the property reference and the formatting
                var tag = format.Substring(startIndex + 1, endIndex - startIndex - 1);

                var parts = tag.Split(':');
                // Tags with more than one colon are replaced by an empty string after the warning.
                if (parts.Length == 1 || parts.Length == 2)
                {
                    var property = this.GetProperty(card, parts[0]);

                    if (property == null)
                    {
                        // The literal text "(null)" appears in the description when a path fails
                        // to resolve.
                        outString = "(null)";
                    }
                    else if (parts.Length == 2)
                    {
                        outString = string.Format(this, "{0:" + parts[1] + "}", property);
                    }
                    else
                    {
                        outString = property.ToString();
                    }
                }
                else
                {
                    Debug.LogWarning("Invalid number of parameters");
                }

                // Replaces every identical tag at once, so repeated tags are resolved on the first
                // pass.
                format = format.Replace("{" + tag + "}", outString);

                // Searching again from the same position finds the next tag, because the current
                // one has been replaced. A replacement value that itself contains { would be
                // parsed as a tag.
                startIndex = format.IndexOf('{', startIndex);
            }
            else
            {
                Debug.LogWarning("Mismatched { brackets in format string");
                break;
            }
        }

        return format;
    }

    // recursively get the property from the object by breaking out the '.' periods into child objects
    private object GetProperty(object obj, string propertyName)
    {
        // An unknown segment leaves obj unchanged, so the walk silently continues from the parent
        // object.
        var properties = propertyName.Split('.');

        for (var i = 0; i < properties.Length; i++)
        {
            // A null intermediate value throws here when the next segment is looked up.
            var props = obj.GetType().GetProperties();

            foreach (PropertyInfo prop in props)
            {
                if (prop.Name == properties[i])
                {
                    obj = prop.GetValue(obj, null);
                    break;
                }
            }
        }

        return obj;
    }

    #endregion


    #region ICustomFormatter Members

    public string Format(string format, object arg, IFormatProvider formatProvider)
    {
        // Only handle formatting requested through this provider
        if (this.Equals(formatProvider) == false) return null;

        // Default format is a multiplier with no decimal places
        if (string.IsNullOrEmpty(format))
        {
            // An empty format becomes the Q style with no decimals. The places default of 2 only
            // applies to a bare Q or P.
            format = "Q0";
        }

        //if doing multiplier work
        if (format.StartsWith("Q") || format.StartsWith("P"))
        {
            var places = "2";
            if (format.Length > 1)
            {
                places = format.Substring(1);
            }

            float result;
            if (float.TryParse(arg.ToString(), out result))
            {
                // we have to do some more processing and subtract 100% from the result!
                var multiplier = 0f;
                // Q shows the change over 1, e.g. 1.25 with Q0 gives 25%. P shows the value
                // scaled, e.g. 0.3 with P1 gives 30.0%.
                if (format.StartsWith("Q"))
                    multiplier = (result - 1f) * 100f;
                else
                    multiplier = result * 100f;

                return string.Format("{0:F" + places + "}%", multiplier);
            }
        }

        // default fallback - reapply the format again and return
        return string.Format("{0:" + format + "}", arg);
    }

    #endregion
}
