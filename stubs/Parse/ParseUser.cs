// Stand-in for the Parse Unity SDK's ParseUser: a ParseObject of class "_User"; CurrentUser is null
// until the host or a test sets one (or SignUpAsync/LogInAsync succeed against the in-memory
// server). Written for this project, not the SDK's code.
using System.Threading.Tasks;

namespace Parse
{
    [ParseClassName("_User")]
    public class ParseUser : ParseObject
    {
        public static ParseUser CurrentUser { get; set; }

        public static ParseQuery<ParseUser> Query
        {
            get { return new ParseQuery<ParseUser>(); }
        }

        [ParseFieldName("username")]
        public string Username
        {
            get { return GetProperty<string>("Username"); }
            set { SetProperty<string>(value, "Username"); }
        }

        [ParseFieldName("email")]
        public string Email
        {
            get { return GetProperty<string>("Email"); }
            set { SetProperty<string>(value, "Email"); }
        }

        [ParseFieldName("password")]
        public string Password
        {
            set { SetProperty<string>(value, "Password"); }
        }

        public bool IsAuthenticated
        {
            get { return CurrentUser != null && ObjectId != null && CurrentUser.ObjectId == ObjectId; }
        }

        public Task SignUpAsync()
        {
            if (string.IsNullOrEmpty(Username))
            {
                return Task.FromException(new ParseException(ParseException.ErrorCode.UsernameMissing, "Cannot sign up user with an empty name."));
            }
            if (!ContainsKey("password"))
            {
                return Task.FromException(new ParseException(ParseException.ErrorCode.PasswordMissing, "Cannot sign up user with an empty password."));
            }
            if (Query.WhereEqualTo("username", Username).CountAsync().Result > 0)
            {
                return Task.FromException(new ParseException(ParseException.ErrorCode.UsernameTaken, "Account already exists for this username."));
            }
            ParseServer.Save(this);
            CurrentUser = this;
            return Task.CompletedTask;
        }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            ParseUser user = Query.WhereEqualTo("username", username).WhereEqualTo("password", password).FirstOrDefaultAsync().Result;
            if (user == null)
            {
                return Task.FromException<ParseUser>(new ParseException(ParseException.ErrorCode.ObjectNotFound, "invalid login parameters"));
            }
            CurrentUser = user;
            return Task.FromResult(user);
        }

        public static void LogOut()
        {
            CurrentUser = null;
        }

        public static Task LogOutAsync()
        {
            CurrentUser = null;
            return Task.CompletedTask;
        }
    }
}
