namespace ValviTix.Services
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Puzzle Bank Service's response object
    /// </summary>
    /// <typeparam name="T">
    /// DataType of response (Such as IList{PuzzleData}, ...)
    /// </typeparam>
    public class ServiceResponse<T> where T : class
    {
        /// <summary>
        /// Success form of the response. Error stays null.
        /// </summary>
        public ServiceResponse(ServiceResponseStatus status, T data)
        {
            this.Status = status;
            this.Data = data;
        }

        /// <summary>
        /// Failure form of the response. Data stays null, so check Status before reading Data. The
        /// class constraint on T is what lets Data be null.
        /// </summary>
        public ServiceResponse(ServiceResponseStatus status, Exception exception)
        {
            this.Error = exception;
            this.Status = status;
        }

        /// <summary>
        /// Status returned by Puzzle Bank web service.
        /// </summary>
        public ServiceResponseStatus Status { get; set; }

        /// <summary>
        /// Error encountered while calling Puzzle Bank web service, if applicable.
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// Data returned by Puzzle Bank web service.
        /// </summary>
        public T Data { get; set; }
    }
}
