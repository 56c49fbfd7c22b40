/*
 * Holds the HTTP status and a short description to report for an API call. It starts as 200 with
 * OK!. The named Set methods overwrite code and text as a pair, and Set(HttpStatusCode) sends the
 * supported codes to those methods and handles any other code generically.
 */
using System;
using System.Net;

namespace Push.Api2.Core
{
    [Serializable]
    public class ApiStatus
    {
        public ApiStatus()
        {
            // Same values as SetOK, so a new status reads as success until something changes it.
            this.HttpCode = HttpStatusCode.OK;
            this.HttpDescription = "OK!";
        }

        public HttpStatusCode HttpCode { get; set; }

        /// <summary>
        /// Free text sent with the code; the named setters use fixed strings such as Not Found!.
        /// </summary>
        public string HttpDescription { get; set; }

        /// <summary>
        /// Eleven codes map to their named setter, each with a fixed text ending in !. Any other
        /// code is stored as given, with the enum name as text, e.g. HttpStatusCode.Conflict gives
        /// Conflict with no exclamation mark.
        /// </summary>
        public void Set(HttpStatusCode httpCode)
        {
            switch (httpCode)
            {
                case HttpStatusCode.OK: this.SetOK(); break;
                case HttpStatusCode.Created: this.SetCreated(); break;
                case HttpStatusCode.NoContent: this.SetNoContent(); break;
                case HttpStatusCode.NotModified: this.SetNotModified(); break;
                case HttpStatusCode.BadRequest: this.SetBadRequest(); break;
                case HttpStatusCode.Unauthorized: this.SetUnauthorized(); break;
                case HttpStatusCode.Forbidden: this.SetForbidden(); break;
                case HttpStatusCode.NotFound: this.SetNotFound(); break;
                case HttpStatusCode.MethodNotAllowed: this.SetMethodNotAllowed(); break;
                case HttpStatusCode.Gone: this.SetGone(); break;
                case HttpStatusCode.UnsupportedMediaType: this.SetUnsupportedMediaType(); break;
                default: this.HttpCode = httpCode; this.HttpDescription = httpCode.ToString(); break;
            }
        }

        public void SetOK()
        {
            this.HttpCode = HttpStatusCode.OK;
            this.HttpDescription = "OK!";
        }

        public void SetCreated()
        {
            this.HttpCode = HttpStatusCode.Created;
            this.HttpDescription = "Created!";
        }

        public void SetNoContent()
        {
            this.HttpCode = HttpStatusCode.NoContent;
            this.HttpDescription = "No Content!";
        }

        public void SetNotModified()
        {
            this.HttpCode = HttpStatusCode.NotModified;
            this.HttpDescription = "Not Modified!";
        }

        public void SetBadRequest()
        {
            this.HttpCode = HttpStatusCode.BadRequest;
            this.HttpDescription = "Bad Request!";
        }

        public void SetUnauthorized()
        {
            this.HttpCode = HttpStatusCode.Unauthorized;
            this.HttpDescription = "Unauthorized!";
        }

        public void SetForbidden()
        {
            this.HttpCode = HttpStatusCode.Forbidden;
            this.HttpDescription = "Forbidden!";
        }

        public void SetNotFound()
        {
            this.HttpCode = HttpStatusCode.NotFound;
            this.HttpDescription = "Not Found!";
        }

        public void SetMethodNotAllowed()
        {
            this.HttpCode = HttpStatusCode.MethodNotAllowed;
            this.HttpDescription = "Method Not Allowed!";
        }

        public void SetGone()
        {
            this.HttpCode = HttpStatusCode.Gone;
            this.HttpDescription = "Gone!";
        }

        public void SetUnsupportedMediaType()
        {
            this.HttpCode = HttpStatusCode.UnsupportedMediaType;
            // The text reads Unsupported MediaType!, not the enum name, and Set uses this wording
            // too.
            this.HttpDescription = "Unsupported MediaType!";
        }
    }
}
