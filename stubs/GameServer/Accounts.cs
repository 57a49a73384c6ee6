// Stands in for the game's Photon server application: user accounts, kept in memory.
using System.Collections.Generic;
using Gp6;

public class Account
{
    public string Name;
    public string Password;
    public readonly Dictionary<string, string> Properties = new Dictionary<string, string>();
}

public class Accounts
{
    public readonly Dictionary<string, Account> ByName = new Dictionary<string, Account>();
    public readonly Dictionary<string, Account> ByDevice = new Dictionary<string, Account>();

    public bool Handle(Session session, OperationCode code, Dictionary<byte, object> p)
    {
        Account account;
        string name = p.ContainsKey(0) ? p[0] as string : null;
        string second = (p.ContainsKey(1) ? p[1] as string : null) ?? string.Empty;
        switch (code)
        {
            case OperationCode.Register:
                // The client reads a Register event back as a refusal.
                if (string.IsNullOrEmpty(name) || ByName.ContainsKey(name))
                {
                    session.Send(OperationCode.Register);
                    return true;
                }
                ByName.Add(name, new Account { Name = name, Password = second });
                session.Send(OperationCode.RegisterSuccessful);
                return true;
            case OperationCode.Login:
                if (name != null && ByName.TryGetValue(name, out account) && account.Password == second)
                {
                    LogIn(session, account);
                }
                else
                {
                    session.Account = null;
                    session.Send(OperationCode.LoginUnsuccessful);
                }
                return true;
            case OperationCode.FastLogin:
                // Keyed by the device id; the account follows the name the device sends.
                if (!ByDevice.TryGetValue(second, out account))
                    ByDevice.Add(second, account = new Account { Password = string.Empty });
                if (!string.IsNullOrEmpty(name) || account.Name == null)
                    account.Name = name ?? string.Empty;
                LogIn(session, account);
                return true;
            case OperationCode.Logout:
                session.Account = null;
                return true;
            case OperationCode.SetProperty:
                if (session.Account != null && name != null)
                    session.Account.Properties[name] = p[1] as string;
                return true;
            default:
                return false;
        }
    }

    static void LogIn(Session session, Account account)
    {
        session.Account = account;
        session.Send(OperationCode.Login, new Dictionary<string, string>(account.Properties));
    }
}
