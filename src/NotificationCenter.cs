using System;

// Publish side of the game's event bus: a post reaches every handler NotificationObserver holds for the name.
public class NotificationCenter
{
    private static NotificationCenter mInstance;

    public static NotificationCenter GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new NotificationCenter();
        }
        return mInstance;
    }

    public void PostNotification(string name, object sender, EventArgs e)
    {
        NotificationObserver.mInstance.Notify(name, sender, e);
    }
}
