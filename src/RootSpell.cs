/*
 * Base for spells whose subclasses override these virtual hooks: it keeps the cart and an
 * activation flag, while CartBagID and UseSpell do nothing here.
 */
using UnityEngine;

public class RootSpell : ComponentObject
{
    protected GuiCarts mainCart;
    protected GameObject mainCamera;
    
    protected bool Activate;

    public virtual void Activation()
    {
        Activate = true;
    }

    public virtual void SetCartComponent(GuiCarts component)
    {
        mainCart = component;
    }

    public virtual void CartBagID(int ID)
    {
    }

    public virtual void UseSpell(string nameHero)
    {
    }
}
