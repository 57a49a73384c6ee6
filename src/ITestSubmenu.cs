/*
 * A submenu drawn from OnGUI and given the action to run when going back.
 */
using System;

public interface ITestSubmenu
{
    void SetBackAction(Action backAction);
    void OnGUI();
}
