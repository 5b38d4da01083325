// Placeholder for the full-screen sketch shader: it declares the parameters and the techniques
// that the game sets; there is no renderer here to compile it.
float2 screenSize;
float edgeWidth;
float time;
float2 carVel;
texture sceneTexture;
texture paperTexture;
texture fillTexture;

technique Crayon { pass P0 { } }
technique Vector { pass P0 { } }
technique Blueprint { pass P0 { } }
technique Graphic { pass P0 { } }
