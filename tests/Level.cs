using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine's state is static, as Unity's is: every test starts from a fresh one.</summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        Engine.Reset();
    }

    protected static GameObject Make(string name, Transform parent = null, params System.Type[] components)
    {
        return ParkingLevel.Make(name, parent, components);
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>Sets a field the scene's inspector would set.</summary>
    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    protected static void Hit(Component receiver, Collider other)
    {
        receiver.gameObject.SendMessage("OnCollisionEnter", new Collision(other));
    }

    protected static Collider Tagged(string tag, Transform parent = null)
    {
        Collider c = Add<BoxCollider>(tag, parent);
        c.tag = tag;
        return c;
    }

    /// <summary>Holds the slider at this value, as a finger would, or lets it go with null.</summary>
    protected static void Hold(Slider slider, float? value)
    {
        slider.gameObject.SendMessage(value.HasValue ? "OnPointerDown" : "OnPointerUp", new PointerEventData());
        if (value.HasValue) slider.value = value.Value;
    }
}

public abstract class LevelTest : EngineTest
{
    /// <summary>The store's product ids, as IAPManager names them.</summary>
    protected const string Levels = "com.renvitra.supertruck_city.levels", GoldenTruck = "com.renvitra.supertruck_city.goldentruck";

    /// <summary>The menu's store: IAPVALUE, and IAPManager with its lock panels and buy buttons.</summary>
    protected static IAPManager Store()
    {
        Add<StoreValues>("IAPVALUE");
        IAPManager iap = Add<IAPManager>("IAPManager");
        iap.lockpanels = new[] { Make("Lock1").transform, Make("Lock2").transform };
        iap.buyButtons = new Button[] { Add<Button>("BuyLevels"), Add<Button>("BuyGoldenTruck") };
        return iap;
    }

    /// <summary>Completes a paid purchase through IAPManager, as the store's purchase button does.</summary>
    protected static IAPManager Buy(string product)
    {
        IAPManager iap = Store();
        iap.OnPurchaseCompleted(new UnityEngine.Purchasing.Product(product, "receipt"));
        return iap;
    }

    protected static bool Active(Transform parent, int child)
    {
        return parent.GetChild(child).gameObject.activeSelf;
    }
}
