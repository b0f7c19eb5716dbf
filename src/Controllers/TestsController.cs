/*
 * Serves a fixed pair of strings on GET, and accepts POST, PUT and DELETE requests without doing
 * anything with their input.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;

namespace PelviVio.Controllers
{
    public class TestsController : ApiController
    {
        // GET api/<controller>
        public IEnumerable<string> Get()
        {
            // The same two literal values are returned on every call, whatever the stored data.
            return new string[] { "value1", "value2" };
        }

        // POST api/<controller>
        public void Post([FromBody]string value)
        {
        }

        // PUT api/<controller>/5
        public void Put(int id, [FromBody]string value)
        {
        }

        // DELETE api/<controller>/5
        public void Delete(int id)
        {
        }
    }
}
