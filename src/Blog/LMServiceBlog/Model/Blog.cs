/*
 * A blog record with id, name and route; the constructor always creates an empty Route.
 */
namespace LMServiceBlog.Model
{
    public class Blog
    {
        public Blog() { 
            route = new Route();
        }

        public int id { get; set; }
        public string name { get; set; }
        public Route route { get; set; }
    }
}
