/*
 * Answers the InfoCenter communication-center connector queries for Design Review with fixed
 * values. These are a product profile built once in the constructor, a registry root key, an empty
 * profile key and service URLs, and a subscription-aware client info of "DISABLED". The only
 * mutable shared state is the CurrentProfileChanged delegate list, which the event accessors
 * change under a lock and raise_CurrentProfileChanged reads.
 */
using System;
using Autodesk.Internal.InfoCenter;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;

internal class DesignReviewCommCtrConnector : ICommunicationCenterConnector, IDisposable
{
    private EventHandler<EventArgs> CurrentProfileChangedEvent;
    private ProductProfile mProductProfile;
    private string msProductRootKey;
    private string mSubAwareServiceUrl;
    private string mSearchServiceUrl;

    public DesignReviewCommCtrConnector()
    {
        // The root key must be set before GetProdProfile runs, because the profile copies it into
        // both registry paths; swapping these lines would leave those paths null.
        this.msProductRootKey = "Software\\Autodesk\\" + "Design Review";
        this.mProductProfile = this.GetProdProfile();
        this.mSubAwareServiceUrl = "";
        this.mSearchServiceUrl = "";
    }

    private void AddFirstNamespace()
    {
    }

    public virtual Autodesk.Internal.InfoCenter.ProductProfile GetProductProfile()
    {
        return this.mProductProfile;
    }

    public virtual string ProductRootKey
    {
        get
        {
            return this.msProductRootKey;
        }
    }

    public virtual string SubAwareClientInfo
    {
        get
        {
            return "DISABLED";
        }
    }

    public virtual void LaunchSubAwareModule(short resReqId, string CourseId, string ModuleId)
    {
    }

    /// <summary>
    /// Reads the UI culture of whichever thread makes the call, so ReflectionHost._setCulture
    /// affects the answer only when it ran on that same thread.
    /// </summary>
    public virtual CultureInfo CurrentUICulture()
    {
        return Thread.CurrentThread.CurrentUICulture;
    }

    public virtual string CurrentProfileKey
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual string SubAwareServiceUrl
    {
        get
        {
            return this.mSubAwareServiceUrl;
        }
    }

    public virtual string SearchServiceUrl
    {
        get
        {
            return this.mSearchServiceUrl;
        }
    }

    public virtual event EventHandler<EventArgs> CurrentProfileChanged
    {
        // Synchronized locks on this instance, so concurrent add and remove calls cannot lose a
        // handler while the delegate list is being combined.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.CurrentProfileChangedEvent = (EventHandler<EventArgs>)Delegate.Combine(this.CurrentProfileChangedEvent, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.CurrentProfileChangedEvent = (EventHandler<EventArgs>)Delegate.Remove(this.CurrentProfileChangedEvent, value);
        }
    }


    virtual protected void raise_CurrentProfileChanged(object value0, EventArgs value1)
    {
        // Copying the field to a local keeps the null check and the invocation on the same
        // delegate, even if another thread removes a handler between them.
        EventHandler<EventArgs> d = this.CurrentProfileChangedEvent;
        if (d != null)
        {
            d(value0, value1);
        }
    }

    /// <summary>
    /// HKCU and HKLM paths get the same key, and both ProductPath and UserDataFilePath are the
    /// application domain's base directory.
    /// </summary>
    private ProductProfile GetProdProfile()
    {
        string prodRoot;
        ProductProfile prodProfile = new ProductProfile();
        prodRoot = this.msProductRootKey;
        prodProfile.ProductHKCUPath = prodRoot;
        prodProfile.ProductHKLMPath = prodRoot;
        prodProfile.ProductMsiGuid = "";
        prodProfile.ProductName = "Autodesk Design Review";
        prodProfile.ProductNameVersion = "";
        prodProfile.SerialNumber = "";
        prodProfile.ProductLine = "ADR";
        prodProfile.Release = "2017";
        prodProfile.Locale = "409";
        prodProfile.ProductPath = AppDomain.CurrentDomain.BaseDirectory;
        prodProfile.UserDataFilePath = prodProfile.ProductPath; 
        return prodProfile;
    }

    private void OnCurrentProfileChanged()
    {
        this.raise_CurrentProfileChanged(this, new EventArgs());
    }

    protected virtual void Dispose(bool value)
    {
    }

    /// <summary>
    /// Runs the overridable Dispose(true), which does nothing here, then tells the garbage
    /// collector not to call a finalizer for this object.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
