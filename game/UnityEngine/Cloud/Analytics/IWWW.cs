/*
 * Declares a disposable web response that exposes its bytes, error, status code, headers and the
 * wrapped underlying object, plus a factory that builds one from a URL, body and headers.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
    public interface IWWW : IDisposable
    {
        byte[] bytes
        {
            get;
        }

        string error
        {
            get;
        }

        int statusCode
        {
            get;
        }

        Dictionary<string, string> responseHeaders
        {
            get;
        }

        object WWW
        {
            get;
        }

        string GetHeader(string key);
    }

    public interface IWWWFactory
    {
        IWWW newWWW(string url, byte[] body, Dictionary<string, string> headers);
    };
}
