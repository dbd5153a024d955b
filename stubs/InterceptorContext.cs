// Stand-in for the InterceptorContext of the separate dynamic-proxy package, which creates one for
// each intercepted call and can't be had here: just the two members this library reads.
using System;
using System.Collections.Generic;

namespace VelraTro.DynamicProxy;

public class InterceptorContext
{
    public IServiceProvider ServiceProvider { get; set; }

    public IList<object> Parameters { get; set; }
}
