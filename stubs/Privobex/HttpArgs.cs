// Stand-in for the maker's library (Privobex.Web.HttpArgs): fills a handler's public settable
// properties from the request's query string and form fields of the same name.
using System;
using System.ComponentModel;
using System.Web;

namespace Privobex.Web.HttpArgs
{
    public static class HttpArgumentProvider
    {
        public static void InitializeArguments(object handler, HttpContext context)
        {
            foreach (var property in handler.GetType().GetProperties())
            {
                if (!property.CanWrite || property.GetSetMethod() == null || property.GetIndexParameters().Length > 0)
                    continue;

                var value = context.Request.QueryString[property.Name] ?? context.Request.Form[property.Name];
                var converter = TypeDescriptor.GetConverter(property.PropertyType);
                if (value != null && converter.CanConvertFrom(typeof(string)))
                    property.SetValue(handler, converter.ConvertFromInvariantString(value));
            }
        }
    }
}
