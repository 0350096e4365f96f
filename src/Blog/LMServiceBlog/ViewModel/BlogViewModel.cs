/*
 * Wraps a Blog for combo box binding, showing its id and name as ID and Name, and GetModel returns
 * the same Blog instance.
 */
using LMServiceBlog.Model;

namespace LMServiceBlog.ViewModel
{
    public class BlogViewModel
    {
        private Blog blog;
        public BlogViewModel(Blog blog)
        {
            this.blog = blog;
        }
        public int ID
        {
            get
            {
                return blog.id;
            }
        }
        public string Name
        {
            get
            {
                return blog.name;
            }
        }
        public Blog GetModel()
        {
            return blog;
        }
    }
}
